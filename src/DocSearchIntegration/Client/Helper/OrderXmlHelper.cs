/*
 * Reads the order id from the first OrderId element anywhere under the order XML, and the version
 * GUID from the root's "version" attribute. When either is absent or empty, the value passed in is
 * returned unchanged. A non-numeric id or a malformed GUID throws.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace DocSearchIntegration.Client.Helper {
    public class OrderXmlHelper : IOrderXmlHelper {
        #region IOrderXmlHelper Members

        public int? GetOrderId(int? orderId , XElement orderXml) {
            // Casting a null element to string gives null, which the empty check below handles.
            var orderIdString = (string)orderXml.Descendants("OrderId").FirstOrDefault();

            if (!string.IsNullOrEmpty(orderIdString)) {
                orderId = int.Parse(orderIdString);
            }

            return orderId;
        }

        public Guid? GetMessageVersion(Guid? version , XElement orderXml) {
            var versionAttr = orderXml.Attribute("version");
            if (versionAttr != null) {
                version = new Guid(versionAttr.Value);
            }

            return version;
        }

        #endregion
    }
}
