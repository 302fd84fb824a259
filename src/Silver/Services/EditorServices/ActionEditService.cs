/*
 * Builds Monaco completion entries for $$prefix:name$$ variables. Each entry shows prefix:name and
 * inserts the name wrapped in $$.
 */
using Silver.Models.Actions;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Services.EditorServices
{
    public interface IActionEditService
    {
        /// <summary>
        /// The $$Security:...$$ variables.
        /// </summary>
        IEnumerable<MonacoSuggestionModel> GetSecuritySuggestions();
    }

    public class ActionEditService : IActionEditService
    {
        public IEnumerable<MonacoSuggestionModel> GetSecuritySuggestions()
        {
            // Only one security variable is offered: Security:UserControllerID.
            yield return Suggestion("Security", "UserControllerID");
        }

        /// <summary>
        /// Adds a $$&lt;prefix&gt;:&lt;property&gt;$$ variable for each property of the business entity.
        /// </summary>
        public static void AddBusinessEntitySuggestions(List<MonacoSuggestionModel> suggestions, BusinessEntityEditModel businessEntity, string prefix)
        {
            // Flattens the properties of every item in BaseEntity. Distinct keeps one entry per
            // name; for example, two base entities that both have ID give a single prefix:ID.
            suggestions.AddRange(businessEntity.BaseEntity.SelectMany(x => x.Property)
                .Select(x => x.BaseEntityPropertyName).Distinct().Select(x => Suggestion(prefix, x)));
        }

        /// <summary>
        /// For example, ("Security", "UserControllerID") gives Label "Security:UserControllerID"
        /// and InsertText "$$Security:UserControllerID$$".
        /// </summary>
        private static MonacoSuggestionModel Suggestion(string prefix, string name) =>
            new MonacoSuggestionModel { Label = $"{prefix}:{name}", InsertText = $"$${prefix}:{name}$$" };
    }
}
