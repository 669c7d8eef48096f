// Stand-in for the toast host DesktopToast.Proxy.exe, which can't be had here. It reads the toast
// request from standard input, appends the toast's text to the file named by TOAST_STANDIN_LOG
// (default toast-standin.log) and, as a host does once the user picks an action, writes that
// action's arguments: the pick is named by TOAST_STANDIN_PICK and answered only when the toast
// holds that action.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Web.Script.Serialization;

namespace DesktopToast.Proxy
{
    public static class Program
    {
        public static void Main()
        {
            var request = new JavaScriptSerializer().Deserialize<System.Collections.Generic.Dictionary<string, string>>(Console.In.ReadToEnd());
            var toast = XDocument.Parse((string)request["toastXml"]);
            var text = string.Join(" | ", toast.Descendants("text").Select(t => string.Join(" / ", t.Value.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))));
            File.AppendAllText(Environment.GetEnvironmentVariable("TOAST_STANDIN_LOG") ?? "toast-standin.log",
                $"{request["appName"]}: {text}{Environment.NewLine}");

            var pick = "action=" + Environment.GetEnvironmentVariable("TOAST_STANDIN_PICK");
            if (toast.Descendants("action").Any(a => (string)a.Attribute("arguments") == pick))
            {
                Console.Out.Write(pick + "\r\n");
            }
        }
    }
}
