using System;
using System.IO;
using System.Xml;

namespace WIManager
{
    /// <summary>
    /// WIAlert does the triggering service's part: it loads the model, hands one work item changed
    /// event to WINotifyHandler and prints what the call returned. Given a timestamps file, the
    /// hierarchy workers run; otherwise the network models.
    /// Usage: WIAlert NetworkModels.xml event.xml [timestamps.xml]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if ( args.Length<2 )
            {
                Console.WriteLine("Usage: WIAlert NetworkModels.xml event.xml [timestamps.xml]");
                return 2;
            }

            XmlDocument xmodel = new XmlDocument();
            xmodel.Load(args[0]);
            WINotifyHandler handler = new WINotifyHandler(xmodel);
            string xml = File.ReadAllText(args[1]);

            bool res;
            if ( args.Length>2 )
            {
                // The handler adds and removes the timestamps in the document and saves it back
                // to the same file.
                XmlDocument xmlts = new XmlDocument();
                xmlts.Load(args[2]);
                res = handler.ProcessHierarchyWorkers(xml, xmlts, args[2]);
            }
            else
            {
                res = handler.ProcessWIChangedAlert(xml);
            }

            Console.WriteLine(res);
            return res ? 0 : 1;
        }
    }
}
