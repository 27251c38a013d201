using System.Collections.Generic;

namespace DAL.Models.TransactionAPI
{
    /// <summary>
    /// One entry under "Table2" in a tag-details response: the tag's fields as name and value pairs.
    /// </summary>
    public class Table2Data
    {
        public List<Table2Detail> Detail { get; set; }
    }

    public class Table2Detail
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
