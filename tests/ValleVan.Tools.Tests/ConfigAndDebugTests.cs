/*
 * Tests ConfigReader against a real app config and checks DebugObserver's outputs. ConfigReader
 * works on the running domain's configuration file, so the config test makes a second AppDomain
 * whose ConfigurationFile is a temp file and runs ConfigProbe inside it through a marshalled
 * proxy. The debug test collects trace output with DebugLog and also reads the Exceptions.log
 * written next to the Tools assembly.
 */
using System;
using System.IO;
using ValleVan.Tools.Interfaces;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class ConfigAndDebugTests
    {
        /// <summary>
        /// GetConfigEnum parses the stored "Daily" into this enum; the default is passed as the
        /// string "Off".
        /// </summary>
        public enum Mode { Off, Daily }

        /// <summary>Runs inside a host domain whose app config is the test's file.</summary>
        public class ConfigProbe : MarshalByRefObject
        {
            /// <summary>
            /// The two saves happen before the reads, so the last two values prove a round trip:
            /// Password stored in Base64 form and Max stored under a Limits section, read back with
            /// the three-argument GetConfigInt.
            /// </summary>
            public string[] Run()
            {
                ConfigReader config = ConfigReader.GetInst();
                config.SaveConfigB64String("Password", "geheim");
                config.SaveConfigInt("Limits", "Max", 9);
                return new[]
                {
                    config.GetConfigString("Server", ""), config.GetConfigB64String("Login", ""), config.GetConfigInt("Port", 0).ToString(),
                    config.GetConfigBool("Ssl", false).ToString(), config.GetConfigEnum<Mode>("Mode", "Off").ToString(),
                    config.GetConfigString("Missing", "default"), config.GetConfigB64String("Password", ""), config.GetConfigInt("Limits", "Max", 0).ToString()
                };
            }
        }

        [Fact]
        public void ConfigReaderReadsAndSavesAppSettings()
        {
            using (TempDir dir = new TempDir())
            {
                string file = dir.File("host.exe.config");
                // Login is stored Base64-encoded, so GetConfigB64String must give back the plain
                // value.
                File.WriteAllText(file, "<configuration><appSettings><add key=\"Server\" value=\"srv\"/><add key=\"Login\" value=\"" +
                    ConfigReader.EncodeToBase64("admin") + "\"/><add key=\"Port\" value=\"21\"/><add key=\"Ssl\" value=\"True\"/>" +
                    "<add key=\"Mode\" value=\"Daily\"/></appSettings></configuration>");
                AppDomain host = AppDomain.CreateDomain("host", null, new AppDomainSetup
                    { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
                try
                {
                    ConfigProbe probe = (ConfigProbe)host.CreateInstanceAndUnwrap(typeof(ConfigProbe).Assembly.FullName, typeof(ConfigProbe).FullName);
                    Assert.Equal(new[] { "srv", "admin", "21", "True", "Daily", "default", "geheim", "9" }, probe.Run());
                    // After the probe runs, the saved password is in the file only in its encoded
                    // form.
                    Assert.Contains(ConfigReader.EncodeToBase64("geheim"), File.ReadAllText(file));
                }
                finally { AppDomain.Unload(host); }
            }
        }

        [Fact]
        public void DebugObserverWritesInfoErrorsAndExceptionLog()
        {
            // The log is deleted first, so the checks below see only this test's entry.
            string exceptionLog = Path.Combine(Path.GetDirectoryName(typeof(Debug).Assembly.Location), "Exceptions.log");
            File.Delete(exceptionLog);
            IObserver observer = new DebugObserver();
            using (DebugLog log = new DebugLog())
            {
                observer.OnInfo("started");
                observer.OnError("no connection");
                observer.OnException("Controller.Run", new InvalidOperationException("boom"), "table drt_lager");
                Assert.Contains("ALVIMEX: INFO: started", log.ToString());
                Assert.Contains("ALVIMEX: ERROR: no connection", log.ToString());
                Assert.Contains("EXCEPTION;  origin: Controller.Run", log.ToString());
            }
            // Read after DebugLog is disposed; the exception file is written apart from the trace
            // listener.
            string written = File.ReadAllText(exceptionLog);
            Assert.Contains("Origin: Controller.Run", written);
            Assert.Contains("Info: table drt_lager", written);
            Assert.Contains("boom", written);
            File.Delete(exceptionLog);
        }
    }
}
