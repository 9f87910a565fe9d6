// Stand-in for the Windows Script Host shell object that CreateObject("WScript.Shell") returns.
// There is no COM here: the class carries the ProgId, so Mono's Interaction.CreateObject, which looks
// the ProgId up among the assemblies in the program's folder, finds it. CreateShortcut returns a proxy
// over WshShortcut that also casts to a caller's own IWshShortcut interface, as the COM object would.
// Save writes the shortcut as a small text file (key=value lines), not a Windows .lnk.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;

namespace WScript.Shell
{
    [ProgId("WScript.Shell")]
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new ShortcutProxy(new WshShortcut(pathLink)).GetTransparentProxy();
        }
    }

    public class WshShortcut : MarshalByRefObject
    {
        public WshShortcut(string pathLink)
        {
            FullName = pathLink;
            Arguments = Description = Hotkey = IconLocation = TargetPath = WorkingDirectory = "";
            WindowStyle = 1;
        }

        public string FullName { get; private set; }
        public string Arguments { get; set; }
        public string Description { get; set; }
        public string Hotkey { get; set; }
        public string IconLocation { get; set; }
        public string TargetPath { get; set; }
        public int WindowStyle { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            StringBuilder sb = new StringBuilder("[Shortcut]\n");
            sb.Append("TargetPath=").Append(TargetPath).Append('\n');
            sb.Append("Arguments=").Append(Arguments).Append('\n');
            sb.Append("WorkingDirectory=").Append(WorkingDirectory).Append('\n');
            sb.Append("Description=").Append(Description).Append('\n');
            sb.Append("Hotkey=").Append(Hotkey).Append('\n');
            sb.Append("IconLocation=").Append(IconLocation).Append('\n');
            sb.Append("WindowStyle=").Append(WindowStyle).Append('\n');
            File.WriteAllText(FullName, sb.ToString());
        }
    }

    // Hands every call, through the caller's interface or by reflection, to the WshShortcut member of that name.
    class ShortcutProxy : RealProxy, IRemotingTypeInfo
    {
        readonly WshShortcut target;

        public ShortcutProxy(WshShortcut target) : base(typeof(WshShortcut)) { this.target = target; }

        public string TypeName { get { return typeof(WshShortcut).FullName; } set { } }

        // Casts to the shortcut itself and to a COM interface that a caller declares (ComImport).
        public bool CanCastTo(Type fromType, object o) { return fromType.IsAssignableFrom(typeof(WshShortcut)) || fromType.IsImport; }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            try
            {
                object result = typeof(WshShortcut).GetMethod(call.MethodName).Invoke(target, call.Args);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}
