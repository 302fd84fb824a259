namespace Silver.Blazor.Editor.Data
{
    /// <summary>
    /// Tells the controller page that a part of the editor moved to another address.
    /// </summary>
    public interface IAppUriUpdate
    {
        event Action<UriInfo> ControllerUriUpdate;
        void InvokeControllerUriUpdate(UriInfo uriInfo);
    }

    public class AppUriUpdate : IAppUriUpdate
    {
        public event Action<UriInfo> ControllerUriUpdate;

        public void InvokeControllerUriUpdate(UriInfo uriInfo) => ControllerUriUpdate?.Invoke(uriInfo);
    }

    /// <summary>
    /// An address inside the controller page: BusinessControllers/&lt;className&gt;/&lt;layers&gt;.
    /// </summary>
    public class UriInfo
    {
        public enum UriEntityType { Controller, ControllerMenu, Role }

        public UriInfo(bool isApp, bool isController, UriEntityType uriEntityType, string className, List<string> layers)
        {
            IsController = isController;
            ClassName = className;
            Layers = layers;
        }

        /// <summary>
        /// True to open the address; false to only show it in the address bar.
        /// </summary>
        public bool IsController { get; }
        public string ClassName { get; }
        public List<string> Layers { get; }
        public string UriPath => string.Join("/", new[] { "BusinessControllers", ClassName }.Concat(Layers));
    }
}
