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

    /// <summary>
    /// A card layout of a business entity's records, used by grid lists and kanban boards.
    /// </summary>
    public class CardTemplateModel
    {
        public string Name { get; set; }
        public string BusinessEntity { get; set; }
    }

    /// <summary>
    /// A dashboard that the signed-in users see.
    /// </summary>
    public class DashboardModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
