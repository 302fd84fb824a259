/*
 * Holds the in-memory shape of the application and its solutions. SilverApplication.Instance is
 * one object shared by the whole process, with a single ApplicationConfiguration. A SilverSolution
 * groups its entities into one list per kind, and SolutionConfiguration carries its identity, data
 * domains, grid layouts, card templates and dashboards.
 */
using System.Collections.ObjectModel;
using Silver.Models.Dashboard.Grid;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.Lookup;
using Silver.Models.EditModel.SilverBusinessEntity;

namespace Silver.Application
{
    public class SilverApplication
    {
        /// <summary>
        /// The getter-only static property is set once by its initializer, so every caller gets the
        /// same SilverApplication and the same Configuration.
        /// </summary>
        public static SilverApplication Instance { get; } = new SilverApplication();

        public ApplicationConfiguration Configuration { get; } = new ApplicationConfiguration();
    }

    public class ApplicationConfiguration
    {
        /// <summary>
        /// Folder whose xml subfolder holds the solutions (setting Silver:ApplicationPath).
        /// </summary>
        public string ApplicationPath { get; set; }
    }

    /// <summary>
    /// A solution as the editor edits it, kept in the file xml/&lt;Name&gt;.json. Entities refer to
    /// each other by name.
    /// </summary>
    public class SilverSolution
    {
        /// <summary>
        /// Every list starts empty, so a new solution can be filled or enumerated without null
        /// checks.
        /// </summary>
        public SolutionConfiguration Configuration { get; set; } = new SolutionConfiguration();
        public List<BaseEntityEditModel> BaseEntities { get; set; } = new List<BaseEntityEditModel>();
        public List<BusinessEntityEditModel> BusinessEntities { get; set; } = new List<BusinessEntityEditModel>();
        public List<BusinessEntityListEditModel> BusinessEntityLists { get; set; } = new List<BusinessEntityListEditModel>();
        public List<SilverBusinessEntityEditModel> SilverBusinessEntities { get; set; } = new List<SilverBusinessEntityEditModel>();
        public List<BusinessControllerEditModel> BusinessControllers { get; set; } = new List<BusinessControllerEditModel>();
        public List<LookUpEditModel> Lookups { get; set; } = new List<LookUpEditModel>();
    }

    public class SolutionConfiguration
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public SolutionDomains Domains { get; set; } = new SolutionDomains();
        /// <summary>
        /// Name of the controller whose records are the users.
        /// </summary>
        public string AuthenticationController { get; set; }
        /// <summary>
        /// Unlike its siblings, this collection has no initializer and stays null until assigned.
        /// </summary>
        public ObservableCollection<GridLayoutModel> BusinessEntityGridLayouts { get; set; }
        public List<CardTemplateModel> CardTemplates { get; set; } = new List<CardTemplateModel>();
        public List<DashboardModel> Dashboards { get; set; } = new List<DashboardModel>();
    }

    public class SolutionDomains
    {
        public List<OleDBEditModel> OleDB { get; set; } = new List<OleDBEditModel>();
    }
}
