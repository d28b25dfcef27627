/*
 * Holds the identifying fields of a module item and renders them as a JSON-like object string,
 * which ItemSearchable extends by trimming and appending.
 */
using System.Text;

namespace it.garvanex.data.exchange.commons.Beans
{
    public class ItemIdentifier : IModuleItemIdentificable
    {
        public ResourceIdType ResourceIdType { get; set; } 
        public decimal ResourceId { get; set; }
        public decimal ModuleItemId { get; set; }
        public ModuleType ModuleType { get; set; }
        public ContentModuleType ContentType { get; set; }

        /// <summary>
        /// Writes enums as their integer values and decimals unquoted, e.g. VOLI, 5, 7,
        /// PROCEDIMENTI, CONTENT gives { "ResourceIdType": 1, "ResourceId": 5, "ModuleItemId": 7,
        /// "ModuleType": 3, "ContentType": 0  }, ending in two spaces and a brace.
        /// </summary>
        public virtual string GetProperties()
        {
            StringBuilder wSb = new StringBuilder("{ ");
            wSb.Append(string.Format("\"{0}\": {1}, ", "ResourceIdType", (int)ResourceIdType));
            wSb.Append(string.Format("\"{0}\": {1}, ", "ResourceId", ResourceId));
            wSb.Append(string.Format("\"{0}\": {1}, ", "ModuleItemId", ModuleItemId));
            wSb.Append(string.Format("\"{0}\": {1}, ", "ModuleType", (int)ModuleType));
            wSb.Append(string.Format("\"{0}\": {1} ", "ContentType", (int)ContentType));
            wSb.Append(" }");
            return wSb.ToString();
        }
    }
}
