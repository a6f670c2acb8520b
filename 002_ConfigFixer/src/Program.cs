/*
 * Adds or replaces a binding redirect in an XML configuration file so that every version of an
 * assembly resolves to the version of the assembly file named on the command line. Main checks
 * both paths and turns the outcome into an exit code. The writer method then creates any missing
 * runtime and assemblyBinding elements and reads the assembly's identity through the manifest
 * helper. It removes an earlier entry with the same name and saves the file in place.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml;

namespace ConfigFixer
{
    internal class Program
    {
        #region templates

        /// <summary>
        /// These format strings are filled in as XML text and appended through InnerXml. The
        /// dependentAssembly template takes the identity first and the redirect second.
        /// </summary>
        private const string AssemblyIdentityTemplate = "<assemblyIdentity name=\"{0}\" publicKeyToken=\"{1}\" culture=\"{2}\" />";
        private const string BindingRedirectTemplate = "<bindingRedirect oldVersion=\"{0}\" newVersion=\"{1}\" />";
        private const string DependentAssemblyTemplate = "<dependentAssembly>{0}{1}</dependentAssembly>";
        private const string AssemblyBindingTemplate = "<assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\">{0}</assemblyBinding>";
        private const string RuntimeTemplate = "<runtime>{0}</runtime>";

        #endregion

        /// <summary>
        /// The arguments are the configuration path and then the assembly path. The exit code is 0
        /// on success and 1 for too few arguments, a missing file or any exception from the writer,
        /// and no message is printed.
        /// </summary>
        private static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Environment.Exit(1);
            }
            var configPath = args[0];
            var assemblyPath = args[1];

            if (!File.Exists(configPath) || !File.Exists(assemblyPath))
            {
                Environment.Exit(1);
            }

            try
            {
                WriteAssemblyRedirectionToConfigFile(configPath, assemblyPath);
                Environment.Exit(0);
            }
            catch (Exception)
            {
                Environment.Exit(1);
            }
        }


        private static void WriteAssemblyRedirectionToConfigFile(string configPath, string assemblyPath)
        {
            var doc = new XmlDocument();
            doc.Load(configPath);

            var root = doc.DocumentElement;
            if (root == null)
            {
                throw new Exception("Can't find root element!");
            }

            var configurationElement = root.SelectSingleNode("/configuration") as XmlElement;

            if (configurationElement == null)
            {
                throw new Exception("Can't find configuration element!");
            }

            // Appending through InnerXml re-parses the element's whole content and replaces its
            // child nodes, so the new child is looked up again afterwards instead of being kept
            // from before.
            if (GetChildElementOrDefault("runtime", configurationElement) == null)
            {
                configurationElement.InnerXml += string.Format(RuntimeTemplate, string.Empty);
            }

            var runtimeElement = GetChildElementOrDefault("runtime", configurationElement);

            if (GetChildElementOrDefault("assemblyBinding", runtimeElement) == null)
            {
                runtimeElement.InnerXml += string.Format(AssemblyBindingTemplate, string.Empty);
            }

            var assemblyBindingElement = GetChildElementOrDefault("assemblyBinding", runtimeElement);

            // Loads the assembly into this process to read its name, and a load failure throws,
            // which Main reports as exit code 1.
            var targetAssembly = Assembly.LoadFile(assemblyPath);
            string assemblyName;
            string assemblyPublicKeyToken;
            string assemblyCulture;
            string assemblyVersion;
            GetAssemblyManifestData(targetAssembly, out assemblyName, out assemblyPublicKeyToken, out assemblyCulture,
                out assemblyVersion);

            var assemblyIdentityNode = string.Format(AssemblyIdentityTemplate, assemblyName, assemblyPublicKeyToken, assemblyCulture);
            var bindingRedirectNode = string.Format(BindingRedirectTemplate, "0.0.0.0-65535.65535.65535.65535", assemblyVersion);

            var dependentAssemblyNode = string.Format(DependentAssemblyTemplate, assemblyIdentityNode, bindingRedirectNode);

            // Matches on the assemblyIdentity name attribute only, ignoring token and culture.
            // Only the first matching entry is removed, and children without an assemblyIdentity
            // are skipped.
            var existenceMerging = assemblyBindingElement.OfType<XmlElement>().FirstOrDefault(chElement =>
            {
                var identityElement = GetChildElementOrDefault("assemblyIdentity", chElement);

                return identityElement != null && identityElement.GetAttribute("name") == assemblyName;
            });
            if (existenceMerging != null)
            {
                assemblyBindingElement.RemoveChild(existenceMerging);
            }
            assemblyBindingElement.InnerXml += dependentAssemblyNode;

            // Overwrites the input file, and nothing is written if any earlier step threw.
            doc.Save(configPath);
        }

        /// <summary>
        /// Searches direct element children only and compares the qualified Name, so a prefixed
        /// element would not match. Returns null when nothing matches.
        /// </summary>
        private static XmlElement GetChildElementOrDefault(string childElementName, XmlElement targetElement)
        {
            return targetElement.OfType<XmlElement>().FirstOrDefault(chElement => chElement.Name == childElementName);
        }

        private static void GetAssemblyManifestData(Assembly assembly, out string name, out string publicKeyToken,
            out string culture, out string version)
        {
            name = assembly.GetName().Name;
            // Token bytes first become dashed hex such as B7-7A, then the dashes are stripped and
            // the case lowered to give b77a.
            publicKeyToken = BitConverter.ToString(assembly.GetName().GetPublicKeyToken()).Replace("-", string.Empty).ToLower();
            culture = assembly.GetName().CultureInfo.Name;
            // The invariant culture has an empty name, which is written as neutral instead.
            if (string.IsNullOrWhiteSpace(culture))
            {
                culture = "neutral";
            }
            version = assembly.GetName().Version.ToString();
        }
    }
}
