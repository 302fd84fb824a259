namespace Silver.Models
{
    /// <summary>
    /// A column of a table as the OLE DB schema reports it.
    /// </summary>
    public class DbColumnInfo
    {
        public string TABLE_NAME { get; set; }
        public string COLUMN_NAME { get; set; }
        /// <summary>
        /// True for a property whose column is not yet in the table.
        /// </summary>
        public bool IsNewColumn { get; set; }
    }
}
