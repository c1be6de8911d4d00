/*
 * Holds one tariff built from the XML elements named demo, soc and descr, which getTariflist
 * collects from the web service response, and exposes them as read-only properties.
 */
using System;
using System.Xml;

namespace soapclient
{
    class Tarif
    {
        /// <summary>
        /// Stays false when no demo element is present. _descr and _soc stay null when their
        /// elements are absent.
        /// </summary>
        private bool _isDemo = false;
        private string _descr = null;
        private string _soc = null;

        /// <summary>
        /// Elements are matched by exact name and unknown names are ignored; a repeated name
        /// overwrites the earlier value. demo is true only for "true" in any letter case, so "TRUE"
        /// gives true and "yes" gives false. A null entry in the array throws when its Name is
        /// read.
        /// </summary>
        public Tarif(XmlElement[] elements)
        {
            string d;
            foreach (XmlElement e in elements)
            {
                if (e.Name == "demo")
                {
                    d = e.InnerText;
                    if (d.ToLower() == "true")
                        _isDemo = true;
                    else
                        _isDemo = false;
                }
                else if (e.Name == "soc")
                {
                    _soc = e.InnerText;
                }
                else if (e.Name == "descr")
                {
                    _descr = e.InnerText;
                }
            }
        }

        public bool IsDemo
        {
            get { return _isDemo; }
        }

        public string Soc
        {
            get { return _soc; }
        }

        public string Description
        {
            get { return _descr; }
        }
    }
}
