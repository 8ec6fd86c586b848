/*
 * Reads saved column sets from an XML file at a fixed path, and loads the file again on every
 * call. A failed load or a missing root element returns null rather than an empty array.
 * GetAllColumnSetsFromXMLDoc maps each ColumnSet element to a ColumnSetDOType.
 * GetColumnNamesByColumnSetName finds a set by its Name text and returns the text of each
 * ColumnName under its SelectedColumns element.
 */
using System;
using System.Xml;
using System.Windows;
using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Xml
{
    class ColumnSetManager
    {
        internal static ColumnSetDOType[] GetAllColumnSetsFromXMLDoc()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(NonUIConstants.COLUMNSETS_XML_FILE_PATH_AND_NAME);
            }
            catch (Exception) { return null; }

            if (null == xmlDoc.DocumentElement)
            {
                return null;
            }

            XmlNodeList nodeList = xmlDoc.DocumentElement.SelectNodes("ColumnSet");
            // The array is sized from the node count, so each slot is filled once by the loop
            // below.
            ColumnSetDOType[] columnSets = new ColumnSetDOType[nodeList.Count];
            int i = 0;
            ColumnSetDOType csDO;
            foreach (XmlElement x in nodeList)
            {
                csDO = new ColumnSetDOType();
                // Each ColumnSet must have Name, ConnectionString, Catalog, Schema and TableName
                // children; if one is absent, SelectSingleNode returns null and reading InnerText
                // throws.
                csDO.Name = x.SelectSingleNode("Name").InnerText;
                csDO.ConnectionString = x.SelectSingleNode("ConnectionString").InnerText;
                csDO.Catalog = x.SelectSingleNode("Catalog").InnerText;
                csDO.Schema = x.SelectSingleNode("Schema").InnerText;
                csDO.TableName = x.SelectSingleNode("TableName").InnerText;
                // The file stores no connection GUID, so every returned set gets an empty one.
                csDO.ConnectionGuid = string.Empty;
                columnSets[i++] = csDO;
            }
            return columnSets;
        }

        internal static string[] GetColumnNamesByColumnSetName(string columnSetName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(NonUIConstants.COLUMNSETS_XML_FILE_PATH_AND_NAME);
            }
            catch (Exception) { return null; }

            if (null == xmlDoc.DocumentElement)
            {
                return null;
            }

            XmlElement selectedColumnSet = null;
            XmlNodeList nodeList = xmlDoc.DocumentElement.SelectNodes("ColumnSet");
            string currentNodeName;
            foreach (XmlElement x in nodeList)
            {
                currentNodeName = x.SelectSingleNode("Name").InnerText;
                // The comparison is exact and case-sensitive, and the first match wins when names
                // repeat.
                if (currentNodeName == columnSetName)
                {
                    selectedColumnSet = x;
                    break;
                }
            }

            // An unknown set name returns null, the same result as a load failure.
            if (null == selectedColumnSet)
            {
                return null;
            }

            XmlNode selectedColumnsNode = selectedColumnSet.SelectSingleNode("SelectedColumns");
            // SelectedColumns must exist. For example, two ColumnName children "Id" and "Name"
            // return {"Id", "Name"} in document order.
            XmlNodeList selectedColumnsNodeList = selectedColumnsNode.SelectNodes("ColumnName");
            string[] selectedColumnNames = new string[selectedColumnsNodeList.Count];

            int i = 0;
            foreach (XmlElement x in selectedColumnsNodeList)
            {
                selectedColumnNames[i++] = x.InnerText;
            }

            return selectedColumnNames;
        }
    }
}
