/*
 * Extension methods that read XML by XPath relative to an element. Get<T> finds the first matching
 * element and converts its text with the converter registered for T. GetElement returns the
 * element itself. Both throw XmlException when nothing matches. Get<T> also throws
 * InvalidOperationException for a type with no converter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DocSearchIntegration.Client.Helper {
    internal static class XElementHelper {
        #region Constants

        /// <summary>
        /// Only string, int, Guid and double are supported. Calling Get&lt;long&gt;, for instance,
        /// fails, so a new type needs an IConverter added here.
        /// </summary>
        private static readonly Dictionary<Type , IConverter> converters = new Dictionary<Type , IConverter> {
        { typeof(string) , new StringConverter() } ,
        { typeof(int) , new IntConverter() } ,
        { typeof(Guid) , new GuidConverter() } ,
        { typeof(double) , new DoubleConverter() }
    };
        #endregion

        public static T Get<T>(this XElement xml , string elementXPath) {
            if (string.IsNullOrEmpty(elementXPath)) {
                throw new ArgumentException("element XPath may not be null or empty.");
            }

            // Checked before the XPath lookup, so an unsupported type fails even when the path is
            // valid.
            if (!converters.ContainsKey(typeof(T))) {
                throw new InvalidOperationException(string.Format("Converter for type {0} does not exist" , typeof(T)));
            }

            var element = GetElementThrowIfNotPresented(xml , elementXPath);
            IConverter converter = converters[typeof(T)];
            // The converter is looked up by typeof(T), so unboxing to T matches. For example,
            // Get<int>("Id") on <Id>12</Id> returns 12, while a parse error propagates.
            return (T)converter.Convert(element.Value);
        }

        private static XElement GetElementThrowIfNotPresented(XNode xml , string elementXPath) {

            // Returns the first matching element, or null when none matches.
            var element = xml.XPathSelectElement(elementXPath);

            if (element == null) {
                throw new XmlException(string.Format("specified element {0} does not exist" , elementXPath));
            }

            return element;
        }

        public static XElement GetElement(this XElement xml , string elementXPath) {
            if (string.IsNullOrEmpty(elementXPath)) {
                throw new ArgumentException("elementXPath may not be null or empty");
            }

            var element = xml.XPathSelectElement(elementXPath);
            if (element == null) {
                throw new XmlException(string.Format("specified element {0} does not exist" , elementXPath));
            }

            return element;
        }
    }

    internal class GuidConverter : IConverter {
        public object Convert(string val) {
            return new Guid(val);
        }
    }

    internal class IntConverter : IConverter {
        public object Convert(string val) {
            return int.Parse(val);
        }
    }

    internal class StringConverter : IConverter {
        public object Convert(string val) {
            return val;
        }
    }

    internal class DoubleConverter : IConverter {
        #region IConverter Members

        public object Convert(string val) {
            // double.Parse uses the current thread culture, so the accepted decimal separator
            // depends on it.
            return double.Parse(val);
        }

        #endregion
    }
}
