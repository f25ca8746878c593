/*
 * Reads an HttpWebResponse body as text, then parses it as JSON or XML. Each helper consumes the
 * response stream through GetContent, so call only one of them per response.
 */
using System.IO;
using System.Xml;
using System.Net;

namespace CYVIVO.Common.Utils {
    public static class HttpWebResponseExtension {
        public static string GetContent(this HttpWebResponse response) {
            return new StreamReader(response.GetResponseStream()).ReadToEnd();
        }

        public static JDynamics.JDynamic GetJson(this HttpWebResponse response) {
            return new JDynamics.JDynamic(response.GetContent());
        }

        public static XmlDocument GetXml(this HttpWebResponse response) {
            var content = response.GetContent();
            XmlDocument xml = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the content
            // references.
            xml.XmlResolver = null;

            xml.LoadXml(content);

            return xml;
        }
    }
}
