using System;
using System.Security.Cryptography;
using System.Text;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common
{
    /// <summary>
    /// Helpers of the configuration: the encryption of connection strings in the configuration
    /// file, which the runtime reads with the same key, and the lookups of objects.
    /// </summary>
    public sealed class CommonHelper
    {
        /// <summary>The AES key and IV that the product and its runtime share.</summary>
        private static readonly byte[] m_Key = Encoding.ASCII.GetBytes("DyDatabaseConnectionStringKey256");
        private static readonly byte[] m_IV = Encoding.ASCII.GetBytes("DyDatabaseInitVc");

        /// <summary>The first version whose configuration files hold encrypted connection strings.</summary>
        private static readonly Version m_FirstEncryptedVersion = new Version(5, 1);

        private static readonly CommonHelper m_Instance = new CommonHelper();

        private CommonHelper()
        {
        }

        public static CommonHelper SingletonInstance
        {
            get { return m_Instance; }
        }

        /// <summary>True for a project version that encrypts connection strings (5.1 and later).</summary>
        public static bool CheckEncryptedVersion(string version)
        {
            Version parsed;
            return Version.TryParse(version, out parsed) && parsed >= m_FirstEncryptedVersion;
        }

        /// <summary>Encrypts a text with AES and gives it as Base64.</summary>
        public string EncryptString(string plainText)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>Decrypts a Base64 text that EncryptString gave.</summary>
        public string DecryptString(string cipherText)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        /// <summary>The property adapters of an object; null for null.</summary>
        public IPropertyContainer RetrievePropertyContainer(ICoreObject coreObject)
        {
            return coreObject as IPropertyContainer;
        }

        /// <summary>The provider that owns a settings object: its parent, when that has a database connection.</summary>
        public ICoreObject ProviderConfigFromSettings(ICoreObject settings)
        {
            ICoreObject parent = settings == null ? null : settings.GetParent();
            return parent != null && parent.GetAttributeSet(typeof(IDatabaseProviderConsumerData), false) != null ? parent : null;
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = m_Key;
            aes.IV = m_IV;
            return aes;
        }
    }
}
