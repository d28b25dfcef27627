/*
 * Adds the searchable text and timestamps of an item to its identifying fields. It serializes
 * itself by taking the base object string, cutting its closing characters and appending its own
 * JSON properties. This makes its output depend on the exact ending the base method writes.
 */
using System;
using System.Text;
using System.Web;

namespace it.garvanex.data.exchange.commons.Beans
{
    public class ItemSearchable : ItemIdentifier
    {
        public String	Name				{ get; set; }
        public String	Url					{ get; set; }
        public String	Arguments			{ get; set; }
        public String	OtherFields			{ get; set; }
        public String	FullTextSearch		{ get; set; }
        public DateTime	Content				{ get; set; }
        public DateTime? Updated			{ get; set; }
        public DateTime? Deleted			{ get; set; }

        public override string GetProperties()
        {
            String baseProperties = base.GetProperties();
            // Drops the last three characters, the two spaces and closing brace of the base
            // string, so the added fields continue the same object; changing the base ending
            // breaks this.
            baseProperties = baseProperties.Substring(0, baseProperties.Length - 3);
            StringBuilder wSb = new StringBuilder(baseProperties);
            wSb.Append(", ");
            // Text values are escaped for use inside JavaScript string literals so quotes or
            // backslashes cannot end the quoted value early.
            wSb.Append("\"Name\": \"" + HttpUtility.JavaScriptStringEncode(Name) + "\", ");
            wSb.Append("\"Arguments\": \"" + HttpUtility.JavaScriptStringEncode(Arguments) + "\", ");
            wSb.Append("\"OtherFields\": \"" + HttpUtility.JavaScriptStringEncode(OtherFields) + "\", ");
            wSb.Append("\"FullTextSearch\": \"" + HttpUtility.JavaScriptStringEncode(FullTextSearch) + "\", ");
            // The "O" round-trip format keeps the full date, time and kind information in an ISO
            // 8601 style string.
            wSb.Append("\"Content\": \"" + Content.ToString("O") + "\", ");
            // A missing date becomes an unquoted JSON null, while a present one is quoted like
            // Content.
            wSb.Append("\"Updated\": " + (Updated == null ? "null": "\"" + Updated.Value.ToString("O") + "\"") + ", ");
            wSb.Append("\"Deleted\": " + (Deleted == null ? "null" : "\"" + Deleted.Value.ToString("O") + "\"") + " ");
            wSb.Append(" }");
            return wSb.ToString();
        }
    }
}
