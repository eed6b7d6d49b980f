/*
 * Holds an application name, an application context and a logging service URL, all as strings
 * fixed at construction. The properties expose them read-only and carry XmlElement attributes
 * naming them as unqualified elements.
 */
using System.Xml.Serialization;

namespace CLSCLientLibrary
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    internal class ConfigurationContext
    {
        /// <summary>
        /// Stores the arguments exactly as given. Nothing is validated or parsed, so any value may
        /// be null, and the URL stays a plain string here.
        /// </summary>
        public ConfigurationContext(string appName, string appcontext, string loggingServiceUrl)
        {
            m_appname = appName;
            m_appcontext = appcontext;
            m_loggingServiceUrl = loggingServiceUrl;
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Appname
        {
            get
            {
                return this.m_appname;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Appcontext
        {

            get
            {
                return this.m_appcontext;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LoggingServiceUrl
        {
            get
            {
                return this.m_loggingServiceUrl;
            }
        }

        private string m_appname;
        private string m_appcontext;
        private string m_loggingServiceUrl;
    }
}
