using Newtonsoft.Json;
using Silver.Application;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.ViewModels;

namespace Silver.Services.EditorServices
{
    public interface ISilverControllerEditService
    {
        BusinessControllerEditModel GetController(SilverSolution solution, string name);
        List<BusinessControllerEditModel> GetControllersList(SilverSolution solution);
        /// <summary>
        /// The distinct groups of the solution's controllers.
        /// </summary>
        List<SilverComboBoxModel> GetGroups(SilverSolution solution);
        /// <summary>
        /// Copies the controller under the new names. Its silver business entity, business entity
        /// and base entities are copied into the solution too, keeping only the list properties;
        /// the controller itself is returned for IEditorService.ApplyChange.
        /// </summary>
        BusinessControllerEditModel CloneController(SilverSolution solution, BusinessControllerEditModel controller, string newControllerName, string newSbeName);
    }

    public class SilverControllerEditService : ISilverControllerEditService
    {
        public BusinessControllerEditModel GetController(SilverSolution solution, string name) => solution.BusinessControllers.FirstOrDefault(x => x.Name == name);

        public List<BusinessControllerEditModel> GetControllersList(SilverSolution solution) => solution.BusinessControllers;

        public List<SilverComboBoxModel> GetGroups(SilverSolution solution) => solution.BusinessControllers
            .Select(x => x.Group).Where(x => !string.IsNullOrEmpty(x)).Distinct()
            .Select(x => new SilverComboBoxModel(x, x, null)).ToList();

        public BusinessControllerEditModel CloneController(SilverSolution solution, BusinessControllerEditModel controller, string newControllerName, string newSbeName)
        {
            var clone = Copy(controller);
            clone.Name = newControllerName;
            clone.SilverBusinessEntities.SilverBusinessEntity ??= new SilverBusinessEntity();
            clone.SilverBusinessEntities.SilverBusinessEntity.Name = newSbeName;
            var sbe = controller.SilverBusinessEntity;
            if (sbe?.BusinessEntity == null)
                return clone;

            // The business entity takes the controller's name, as the code generator finds it by that name.
            var businessEntity = Copy(sbe.BusinessEntity);
            businessEntity.Name = newControllerName;
            foreach (var entity in businessEntity.BaseEntity)
            {
                var listProperties = entity.Property.Where(IsListProperty).ToList();
                entity.Property = new(listProperties);
                var baseEntity = Copy(solution.BaseEntities.First(x => x.Name == entity.Name));
                baseEntity.Properties.Property = new(baseEntity.Properties.Property
                    .Where(x => listProperties.Any(p => p.BaseEntityPropertyName == x.BaseEntityPropertyName)));
                // The base entity named like the business entity takes the new name with it.
                entity.Name = baseEntity.Name = entity.Name == sbe.BusinessEntity.Name ? newControllerName : newControllerName + entity.Name;
                solution.BaseEntities.Add(baseEntity);
            }
            solution.BusinessEntities.Add(businessEntity);

            var newSbe = Copy(sbe);
            newSbe.Name = newSbeName;
            newSbe.BusinessEntityName = newControllerName;
            solution.SilverBusinessEntities.Add(newSbe);
            return clone;
        }

        private static bool IsListProperty(Silver.Models.EditModel.BusinessEntity.Property property) => property.List?.ListColumnField is { } field && field != "false";

        private static T Copy<T>(T model) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(model));
    }
}
