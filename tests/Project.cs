using System;
using System.IO;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DyDatabase.Tests
{
    /// <summary>A project built from the plug-in's registration: a connection with a provider and a consumer.</summary>
    public sealed class Project
    {
        /// <summary>An MSSQL database that can't be reached: a closed port on this machine.</summary>
        public const string Unreachable = "Data Source=localhost,1;Connect Timeout=1";

        public static readonly Registration Registration = new Registration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DyDatabase.Registration.xml"));

        public Project()
        {
            Root = Registration.CreateObject("Project", null);
            CoreObject connection = Registration.CreateObject("Connection", Root);
            Provider = Registration.CreateObject("Provider", connection);
            Settings = Registration.CreateObject("Settings", Provider);
            Consumer = Registration.CreateObject("Consumer", connection);
        }

        public CoreObject Root { get; private set; }

        public CoreObject Provider { get; private set; }

        public CoreObject Settings { get; private set; }

        public CoreObject Consumer { get; private set; }

        public CoreObject AddProviderConnection()
        {
            return Registration.CreateObject("ProviderConnection", Settings);
        }

        public CoreObject AddConsumerConnection()
        {
            return Registration.CreateObject("ConsumerConnection", Consumer);
        }

        /// <summary>The attribute set T of an object.</summary>
        public static T Set<T>(ICoreObject coreObject)
        {
            return (T)coreObject.GetAttributeSet(typeof(T));
        }
    }
}
