/*
 * Per-controller repository settings for code generation. It holds the controller name, an
 * optional repository name, seven flags that switch the standard CRUD and query methods on or off,
 * two flags to include lookups and custom methods, and three child models: custom methods,
 * extended methods and lookups. Scalars are set through SetValue, and the child models are
 * replaced through their setters too.
 */
using Newtonsoft.Json;
using Silver.Models.EditModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace Silver.Blazor.Editor.Models
{
    public class GRepository : BaseEditModel
    {


        /// <summary>
        /// Replaces the field-initialized child models with new ones through the setters, so
        /// SetValue sees each assignment.
        /// </summary>
        public GRepository()
        {
            Methods = new GMethods();
            ExtendedMethods=new GExtendedMethods();
            Lookups = new GLookups();
        }
        /// <summary>
        /// Excluded from JSON, so a loaded repository gets a new Guid.
        /// </summary>
        [JsonIgnore]
        public Guid Id { get; set; } = Guid.NewGuid();
        public string ControllerName
        {
            get { return controllerName; }
            set { SetValue(ref this.controllerName, value); }
        }


        /// <summary>
        /// path= Controllers.[ControllerName].Repository.{RepositoryName}
        /// </summary>
        public string RepositoryName
        {
            // Because ?? binds more loosely than +, a null repositoryName falls back to
            // ControllerName plus "Repository". For example, ControllerName "Customer" gives
            // "CustomerRepository", and a null ControllerName gives just "Repository". An empty
            // string is not null, so it is returned as is.
            get { return repositoryName??ControllerName + "Repository"; }
            set { SetValue(ref this.repositoryName, value); }
        }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.GetSbel
        /// </summary>
        public bool GetSbel { get { return getSbel; } set { SetValue(ref this.getSbel, value); } }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.GetAll
        /// </summary>
        public bool GetAll { get { return getAll; } set { SetValue(ref this.getAll, value); } }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.GetSbe
        /// </summary>
        public bool GetSbe { get { return getSbe; } set { SetValue(ref this.getSbe, value); } }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.Get
        /// </summary>
        public bool Get { get { return get; } set { SetValue(ref this.get, value); } }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.Delete
        /// </summary>
        public bool Delete { get { return delete; } set { SetValue(ref this.delete, value); } }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.Update
        /// </summary>
        public bool Update { get { return update; } set { SetValue(ref this.update, value); } }

        /// <summary>
        /// Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.Create
        /// </summary>
        public bool Create { get { return create; } set { SetValue(ref this.create, value); } }
        public GMethods Methods { get { return methods; } set { SetValue(ref this.methods, value); } }
        public GLookups Lookups { get { return lookups; } set { SetValue(ref this.lookups, value); } }


        public GExtendedMethods ExtendedMethods { get { return extendedMethods; } set { SetValue(ref this.extendedMethods, value); } }
        private string repositoryName;
        /// <summary>
        /// Start as false, so lookups and custom methods are left out until they are switched on.
        /// </summary>
        private bool includeLookups;
        private bool includeMethods;
        private string controllerName;
        /// <summary>
        /// All seven standard methods are generated by default.
        /// </summary>
        private bool getSbel = true;
        private bool getAll = true;
        private bool getSbe = true;
        private bool get = true;
        private bool delete = true;
        private bool update = true;
        private bool create = true;
        /// <summary>
        /// These initial instances are replaced in the constructor.
        /// </summary>
        private GMethods methods = new GMethods();
        private GExtendedMethods extendedMethods = new GExtendedMethods();
        private GLookups lookups = new GLookups();
        /// <summary>
        ///  Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.cs
        /// </summary>
        public bool IncludeLookups { get { return includeLookups; } set { SetValue(ref this.includeLookups, value); } }

        /// <summary>
        ///  Path= Repository,Controllers.[ControllerName].Repository.[ControllerName]Repository.cs
        /// </summary>
        public bool IncludeMethods { get { return includeMethods; } set { SetValue(ref this.includeMethods, value); } }
    }
}
