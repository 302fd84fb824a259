/*
 * Keeps a SilverSolution's lists up to date. ApplyChange swaps an edited model into the list for
 * its kind by name and then accepts its tracked changes. ReloadEntities rebuilds the object links
 * between entities that only refer to each other by name. Those links point to whatever instances
 * were in the lists when it ran. ApplyChange does not refresh them.
 */
using Silver.Application;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.Lookup;
using Silver.Models.EditModel.SilverBusinessEntity;

namespace Silver.Services.EditorServices
{
    public interface IEditorService
    {
        /// <summary>
        /// Puts the model into the solution in place of the one of the same kind and name, and
        /// leaves its change tracker clean.
        /// </summary>
        void ApplyChange(SilverSolution solution, BaseEditModel model);
        /// <summary>
        /// Links the entities that refer to each other by name.
        /// </summary>
        void ReloadEntities(SilverSolution solution);
    }

    public class EditorService : IEditorService
    {
        public void ApplyChange(SilverSolution solution, BaseEditModel model)
        {
            // A model of any other type matches no case and changes no list, but its tracker still
            // accepts changes below.
            switch (model)
            {
                case BaseEntityEditModel baseEntity:
                    Replace(solution.BaseEntities, baseEntity, x => x.Name);
                    break;
                case BusinessEntityEditModel businessEntity:
                    Replace(solution.BusinessEntities, businessEntity, x => x.Name);
                    break;
                case BusinessEntityListEditModel list:
                    Replace(solution.BusinessEntityLists, list, x => x.Name);
                    break;
                case SilverBusinessEntityEditModel sbe:
                    Replace(solution.SilverBusinessEntities, sbe, x => x.Name);
                    break;
                case BusinessControllerEditModel controller:
                    Replace(solution.BusinessControllers, controller, x => x.Name);
                    break;
                case LookUpEditModel lookup:
                    Replace(solution.Lookups, lookup, x => x.Name);
                    break;
            }
            // Runs after the swap, so the stored model starts clean. A model without a tracker is
            // skipped.
            model.ChangeTracker?.AcceptChanges();
        }

        /// <summary>
        /// The first item with the same name is replaced in place and keeps its position. If no
        /// item matches, the model is appended. Names compare with ordinal string equality.
        /// </summary>
        private static void Replace<T>(List<T> list, T model, Func<T, string> name)
        {
            var index = list.FindIndex(x => name(x) == name(model));
            if (index < 0)
                list.Add(model);
            else
                list[index] = model;
        }

        public void ReloadEntities(SilverSolution solution)
        {
            // Gives each property a back-reference to the base entity that owns it.
            foreach (var baseEntity in solution.BaseEntities)
                foreach (var property in baseEntity.Properties.Property)
                    property.BaseEntity = baseEntity;
            // Names with no matching base entity are dropped silently. For example, BaseEntity
            // entries A and X, where only A exists, give a list holding just A.
            foreach (var businessEntity in solution.BusinessEntities)
                businessEntity.BaseEntities = businessEntity.BaseEntity
                    .Select(x => solution.BaseEntities.FirstOrDefault(b => b.Name == x.Name))
                    .Where(x => x != null).ToList();
            foreach (var sbe in solution.SilverBusinessEntities)
            {
                sbe.BusinessEntity = solution.BusinessEntities.FirstOrDefault(x => x.Name == sbe.BusinessEntityName);
                sbe.BusinessEntityList = solution.BusinessEntityLists.FirstOrDefault(x => x.Name == sbe.SilverBusinessEntityListName);
            }
            // The result is null when any step of the name path is null or no entity matches.
            foreach (var controller in solution.BusinessControllers)
                controller.SilverBusinessEntity = solution.SilverBusinessEntities
                    .FirstOrDefault(x => x.Name == controller.SilverBusinessEntities?.SilverBusinessEntity?.Name);
        }
    }
}
