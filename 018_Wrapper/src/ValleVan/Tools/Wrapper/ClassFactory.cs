/*
 * Creates objects by fully qualified type name from a list of assemblies, for callers that pass
 * arguments as plain objects. The list starts with the executing assembly, and LoadAssembly
 * appends more, first from an embedded resource and otherwise from disk. Each instance also hooks
 * AppDomain.AssemblyResolve, so the runtime's own lookups for dependencies are answered from that
 * instance's list. The first instance built becomes the shared one returned by GetInst, and
 * GetClassByName0 to GetClassByName4 only forward a fixed number of arguments to GetClassByNameEx.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace ValleVan.Tools.Wrapper
{
    [
        ComVisible(true),
        ClassInterface(ClassInterfaceType.None),
        Guid("303EBF47-9BF0-4039-0001-BD532134CC2D")
    ]
    public class ClassFactory
    {
        /// <summary>
        /// Set by the first constructor to run; later instances never replace it.
        /// </summary>
        private static ClassFactory singletonInstance = null;

        private List<Assembly> assemblies = new List<Assembly>();

        public ClassFactory()
        {
            // Every new instance adds its own handler, and each handler searches only the list of
            // the instance that added it.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            assemblies.Add(Assembly.GetExecutingAssembly());

            if (singletonInstance == null)
                singletonInstance = this;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly ass = FindAssembly(new AssemblyName(args.Name).Name);
            return ass;
        }

        public static ClassFactory GetInst()
        {
            // The constructor stores itself in singletonInstance, so the unassigned `new` result
            // is still reached through the field.
            if (singletonInstance == null)
                new ClassFactory();
            return singletonInstance;
        }

        public object GetClassByName0(string classname)
        {
            object result = GetClassByNameEx(classname);
            return result;
        }

        public object GetClassByName1(string classname, object arg1)
        {
            object result = GetClassByNameEx(classname, arg1);
            return result;
        }

        public object GetClassByName2(string classname, object arg1, object arg2)
        {
            object result = GetClassByNameEx(classname, arg1, arg2);
            return result;
        }

        public object GetClassByName3(string classname, object arg1, object arg2, object arg3)
        {
            object result = GetClassByNameEx(classname, arg1, arg2, arg3);
            return result;
        }

        public object GetClassByName4(string classname, object arg1, object arg2, object arg3, object arg4)
        {
            object result = GetClassByNameEx(classname, arg1, arg2, arg3, arg4);
            return result;
        }

        /// <summary>
        /// Assemblies are tried in load order and the first one defining the type creates it, with
        /// Activator choosing the constructor that fits the argument types. An unknown type in
        /// every assembly gives null with no exception; a failure such as no matching constructor
        /// is kept and the search goes on, being thrown only if no later assembly creates the
        /// object.
        /// </summary>
        protected object GetClassByNameEx(string classname, params object[] args)
        {
            object result = null;
            Exception error = null;
            foreach (Assembly ass in assemblies)
            {
                try
                {
                    Type type = ass.GetType(classname);

                    if (type != null)
                    {
                        result = Activator.CreateInstance(type, args);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    result = null;
                    error = ex;
                }
            }

            if (result == null && error != null)
                throw error;
            return result;
        }

        public bool LoadAssembly(string filename)
        {
            bool result = false;
            try
            {
                // A name that is already loaded counts as success and is not loaded a second time.
                if (!IsAssemblyLoaded(filename))
                {
                    // The embedded copy is tried first, so it wins over a file of the same name on
                    // disk.
                    Assembly ass = TryLoadFromResource(filename);
                    if (ass == null)
                        ass = Assembly.LoadFrom(filename);

                    if (ass != null)
                    {
                        assemblies.Add(ass);
                        result = true;

                        // Case-insensitive check on the given name; a match runs the one-time
                        // setup in VulcanLoader after the assembly is added.
                        if (filename.ToUpper().Contains("CALVAVEX."))
                            VulcanLoader.InitVulcan();
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception)
            {
            }
            // False when the load threw for any reason, since exceptions are swallowed above.
            return result;
        }

        protected bool IsAssemblyLoaded(string filename)
        {
            bool found = false;

            Assembly assFound = FindAssembly(filename);
			found = (assFound != null);

            return found;
        }

        /// <summary>
        /// A name without ".dll" or ".exe" gets ".dll" appended, so "Foo" and "Foo.dll" find the
        /// same assembly. E.g. "C:\libs\Foo" becomes "C:\libs\Foo.dll", matched case-insensitively
        /// against each Location, while its file part "Foo.dll" is matched against Location,
        /// manifest module name and scope name; the first assembly matching any test is returned,
        /// or null.
        /// </summary>
        protected Assembly FindAssembly(string filename)
        {
            Assembly assFound = null;

            if (!filename.ToLower().EndsWith(".dll") && !filename.ToLower().EndsWith(".exe"))
                filename += ".dll";

            FileInfo fil = new FileInfo(filename);

            foreach (Assembly ass in assemblies)
            {
                if (ass.Location.ToUpper() == filename.ToUpper())
                    assFound = ass;
                if (ass.Location.ToUpper() == fil.Name.ToUpper())
                    assFound = ass;

                if (ass.ManifestModule.Name.ToUpper() == filename.ToUpper())
                    assFound = ass;
                if (ass.ManifestModule.Name.ToUpper() == fil.Name.ToUpper())
                    assFound = ass;

                if (ass.ManifestModule.ScopeName.ToUpper() == fil.Name.ToUpper())
                    assFound = ass;

                if (assFound != null)
                {
                    break;
                }
            }

            return assFound;
        }

        protected Assembly TryLoadFromResource(string filename)
        {
            Assembly ass = null;
            try
            {
                FileInfo fil = new FileInfo(filename);
                // Only the file part is used, e.g. "C:\libs\Bar.dll" gives
                // "ValleVan.Tools.Wrapper.Files.Bar.dll".
                string resName = "ValleVan.Tools.Wrapper.Files." + fil.Name;

                // With no resource of that name the stream is null, reading its Length throws, and
                // the catch turns that into a null result so LoadAssembly falls back to the file.
                using (Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName))
                {
                    byte[] buffer = new byte[stm.Length];
                    stm.Read(buffer, 0, buffer.Length);
                    ass = Assembly.Load(buffer);
                }
            }
            catch (Exception)
            {
            }
            return ass;
        }
    }
}
