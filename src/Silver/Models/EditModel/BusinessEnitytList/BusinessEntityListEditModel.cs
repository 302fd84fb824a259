namespace Silver.Models.EditModel.BusinessEnitytList
{
    /// <summary>
    /// A list of the records of a business entity.
    /// </summary>
    public class BusinessEntityListEditModel : BaseEditModel
    {
        private string name;
        private string businessEntityName;

        public string Name { get => name; set => SetValue(ref name, value); }
        public string BusinessEntityName { get => businessEntityName; set => SetValue(ref businessEntityName, value); }
    }
}
