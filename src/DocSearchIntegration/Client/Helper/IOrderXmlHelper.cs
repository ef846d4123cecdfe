/*
 * Each method takes a nullable id or version plus order XML and returns a nullable value.
 */
using System;
using System.Xml.Linq;

namespace DocSearchIntegration.Client.Helper
{
    public interface IOrderXmlHelper
    {
        int? GetOrderId(int? orderId, XElement orderXml);
        Guid? GetMessageVersion(Guid? version, XElement orderXml);
    }
}
