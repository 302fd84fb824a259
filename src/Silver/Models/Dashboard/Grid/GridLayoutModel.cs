namespace Silver.Models.Dashboard.Grid
{
    /// <summary>
    /// A dashboard layout of a business entity's details page.
    /// </summary>
    public class GridLayoutModel
    {
        public string Id { get; set; }
        public string LayoutName { get; set; }
        public string BusinessEntity { get; set; }
    }
}
