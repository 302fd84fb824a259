/*
 * Read-only services over a SilverSolution's entity lists. The GetList methods return the
 * solution's own List instances, not copies. Adding to or removing from a returned list therefore
 * changes the solution itself.
 */
using Silver.Application;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Lookup;
using Silver.Models.EditModel.SilverBusinessEntity;

namespace Silver.Services.EditorServices
{
    public interface IBaseEntityEditService
    {
        List<BaseEntityEditModel> GetBaseEntityList(SilverSolution solution);
        BaseEntityEditModel GetBaseEntity(SilverSolution solution, string name);
    }

    public class BaseEntityEditService : IBaseEntityEditService
    {
        public List<BaseEntityEditModel> GetBaseEntityList(SilverSolution solution) => solution.BaseEntities;

        /// <summary>
        /// Null when no base entity has that name. When names repeat, the first match is returned.
        /// </summary>
        public BaseEntityEditModel GetBaseEntity(SilverSolution solution, string name) => solution.BaseEntities.FirstOrDefault(x => x.Name == name);
    }

    public interface IBusinessEntityEditService
    {
        List<BusinessEntityEditModel> GetList(SilverSolution solution);
        BusinessEntityEditModel Get(SilverSolution solution, string name);
    }

    public class BusinessEntityEditService : IBusinessEntityEditService
    {
        public List<BusinessEntityEditModel> GetList(SilverSolution solution) => solution.BusinessEntities;

        /// <summary>
        /// Same rule: null when missing, first match on duplicates.
        /// </summary>
        public BusinessEntityEditModel Get(SilverSolution solution, string name) => solution.BusinessEntities.FirstOrDefault(x => x.Name == name);
    }

    public interface IBusinessEntityListEditService
    {
        List<BusinessEntityListEditModel> GetList(SilverSolution solution);
        List<BusinessEntityListEditModel> GetByBusinessEntityName(SilverSolution solution, string businessEntityName);
    }

    public class BusinessEntityListEditService : IBusinessEntityListEditService
    {
        public List<BusinessEntityListEditModel> GetList(SilverSolution solution) => solution.BusinessEntityLists;

        /// <summary>
        /// A new list, so changing it does not touch the solution. It is empty when no list names
        /// that business entity.
        /// </summary>
        public List<BusinessEntityListEditModel> GetByBusinessEntityName(SilverSolution solution, string businessEntityName) =>
            solution.BusinessEntityLists.Where(x => x.BusinessEntityName == businessEntityName).ToList();
    }

    public interface ISilverBusinessEntityEditService
    {
        List<SilverBusinessEntityEditModel> GetList(SilverSolution solution);
    }

    public class SilverBusinessEntityEditService : ISilverBusinessEntityEditService
    {
        public List<SilverBusinessEntityEditModel> GetList(SilverSolution solution) => solution.SilverBusinessEntities;
    }

    public interface ILookupEditService
    {
        List<LookUpEditModel> GetLookups(SilverSolution solution);
    }

    public class LookupEditService : ILookupEditService
    {
        public List<LookUpEditModel> GetLookups(SilverSolution solution) => solution.Lookups;
    }
}
