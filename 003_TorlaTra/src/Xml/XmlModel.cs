/*
 * Turns a Table into an HTML-shaped XmlDocument, with a head holding the title and a stylesheet
 * link and a body holding one table. It can also save a document to disk with the stylesheet
 * copied beside it. GetTableAsXmlDocumnet runs three steps in a fixed order: InitXmlDocument
 * creates doc and the tableElement field, then RenderTableColumns adds the header row and
 * RenderTableRows adds one row per table row. Both render steps append to that field, so they
 * depend on the first step. Rows alternate OddRow and EvenRow classes, and an optional Sno column
 * numbers them.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TorlaTra.Table;

namespace TorlaTra.Xml
{
    class XmlModel
    {
        /// <summary>
        /// Set by InitXmlDocument and read by the render methods; tableElement is where the header
        /// and data rows are appended.
        /// </summary>
        private Table.Table table;
        private XmlDocument doc;
        private XmlElement htmlElement, bodyElement, tableElement;

        /// <summary>
        /// Folder under the application's startup directory that holds style1.css.
        /// </summary>
        private static string CSS_DIR="CSSStyles";

        internal XmlModel(Table.Table table)
        {
            this.table = table;
        }

        internal XmlDocument GetTableAsXmlDocumnet()
        {
            this.InitXmlDocument();
            this.RenderTableColumns();
            this.RenderTableRows();
            return this.doc;
        }

        /// <summary>
        /// Writes the given doc, which need not be the one held here, as UTF-16 text. When
        /// withStyleSheets is set, the stylesheet is copied into the output file's folder so the
        /// relative link resolves.
        /// </summary>
        internal void SaveDocumentToFile(XmlDocument doc, string fileName, bool withStyleSheets)
        {
            XmlTextWriter wr = new XmlTextWriter(fileName, Encoding.Unicode);
            doc.WriteTo(wr);
            wr.Close();
            if (withStyleSheets)
            {
                // The folder is everything before the last backslash, e.g. C:\out\t.html gives
                // C:\out.
                string dir = fileName.Remove(fileName.LastIndexOf("\\"));
                CopyStyleSheets(dir);
            }
        }

        private void InitXmlDocument()
        {
            this.doc = new XmlDocument();
            this.htmlElement = doc.CreateElement("html");
            doc.AppendChild(htmlElement);
            XmlElement headElement = doc.CreateElement("head");
            htmlElement.AppendChild(headElement);
            XmlElement titleElement = doc.CreateElement("title");
            titleElement.InnerText = this.table.Title;
            headElement.AppendChild(titleElement);
            // The link points at style1.css relative to the page, the same name CopyStyleSheets
            // writes.
            XmlElement linkElement = doc.CreateElement("link");
            headElement.AppendChild(linkElement);
            XmlAttribute relAttr = doc.CreateAttribute("rel");
            relAttr.InnerText = "stylesheet";
            linkElement.Attributes.Append(relAttr);
            XmlAttribute textAttr = doc.CreateAttribute("text");
            textAttr.InnerText = "text/css";
            linkElement.Attributes.Append(textAttr);
            XmlAttribute hrefAttr = doc.CreateAttribute("href");
            hrefAttr.InnerText = "style1.css";
            linkElement.Attributes.Append(hrefAttr);

            bodyElement = doc.CreateElement("body");
            htmlElement.AppendChild(bodyElement);
            this.tableElement = doc.CreateElement("table");
            bodyElement.AppendChild(tableElement);
            XmlAttribute classAttr = doc.CreateAttribute("class");
            classAttr.Value = "DataTable";
            tableElement.Attributes.Append(classAttr);
        }

        private void RenderTableColumns()
        {
            XmlElement trElement= doc.CreateElement("tr");
            this.tableElement.AppendChild(trElement);
            XmlAttribute trClassAttr = doc.CreateAttribute("class");
            trClassAttr.Value = "HeaderRow";
            trElement.Attributes.Append(trClassAttr);
            // The Sno header cell must match the row-number cell each row gets when ShowRowNumbers
            // is set, or the columns shift.
            if (this.table.ShowRowNumbers)
            {
                XmlElement tdElement = doc.CreateElement("td");
                tdElement.InnerText = "Sno";
                trElement.AppendChild(tdElement);
                XmlAttribute classAttr = doc.CreateAttribute("class");
                classAttr.Value = "HeaderCell";
                tdElement.Attributes.Append(classAttr);
            }
            for(int c=0; c<this.table.ColumnCount; c++)
            {
                TorlaTra.Table.Column col = this.table.Column(c);
                XmlElement tdElement = doc.CreateElement("td");
                tdElement.InnerText = col.Name;
                trElement.AppendChild(tdElement);
                XmlAttribute classAttr = doc.CreateAttribute("class");
                classAttr.Value = "HeaderCell";
                tdElement.Attributes.Append(classAttr);
            }
        }

        private void RenderTableRows()
        {
            // The first data row (r = 0) is OddRow, the second EvenRow, and so on.
            bool oddRow = true;
            for(int r=0; r<this.table.RowCount; r++)
            {
                Row row = table.Row(r);
                RenderTableRow(r, row, oddRow);
                oddRow = !oddRow;
            }
        }

        private void RenderTableRow(int rowno, Row row, bool oddRow)
        {
            XmlElement trElement = doc.CreateElement("tr");
            this.tableElement.AppendChild(trElement);
            XmlAttribute trClassAttr = doc.CreateAttribute("class");
            if (oddRow)
            {
                trClassAttr.Value = "OddRow";
            }
            else
            {
                trClassAttr.Value = "EvenRow";
            }
            trElement.Attributes.Append(trClassAttr);

            if (this.table.ShowRowNumbers)
            {
                XmlElement tdElement = doc.CreateElement("td");
                // Row numbers start at 1: rowno 0 shows 1.
                tdElement.InnerText = (rowno+1).ToString();
                trElement.AppendChild(tdElement);
                XmlAttribute alignAttr = doc.CreateAttribute("align");
                alignAttr.Value = "right";
                tdElement.Attributes.Append(alignAttr);
                XmlAttribute classAttr = doc.CreateAttribute("class");
                classAttr.Value = "TableCell";
                tdElement.Attributes.Append(classAttr);
            }
            for (int c = 0; c < this.table.ColumnCount; c++)
            {
                Cell cell = row.Cell(c);
                XmlElement tdElement = doc.CreateElement("td");
                tdElement.InnerText = cell.ValueToDisplay;
                trElement.AppendChild(tdElement);
                XmlAttribute classAttr = doc.CreateAttribute("class");
                classAttr.Value = "TableCell";
                tdElement.Attributes.Append(classAttr);
            }
        }

        private void CopyStyleSheets(string directory)
        {
            // Adds a trailing backslash so the file name joins correctly, since SaveDocumentToFile
            // passes a folder without one.
            if (!directory.EndsWith("\\"))
            {
                directory += "\\";
            }
            string cssDir = Application.StartupPath + "\\" + CSS_DIR+ "\\style1.css";
            // Overwrite is true, so an existing style1.css in the target folder is replaced.
            File.Copy(cssDir, directory + "style1.css", true);
        }
    }
}
