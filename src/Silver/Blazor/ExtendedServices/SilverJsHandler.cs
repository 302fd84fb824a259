/*
 * Wraps calls into the editor's JavaScript module behind ISilverJsHandler. Every method first
 * awaits Module(), which imports the module on the first call and reuses the stored reference
 * afterwards. It then calls one exported function by name and returns its result.
 */
using Microsoft.JSInterop;

namespace Silver.Blazor.ExtendedServices
{
    /// <summary>
    /// The browser functions the editor calls, from wwwroot/js/silverJsHandler.js.
    /// </summary>
    public interface ISilverJsHandler
    {
        Task<bool> Confirm(string message);
        Task Alert(string message);
        Task CopyToClipboard(string text);
        Task DownloadFileFromByteArray(string fileName, byte[] bytes);
        Task<BrowserLocation> GetLocation();
        /// <summary>
        /// Shows the address without loading it; replace keeps the history entry.
        /// </summary>
        Task UpdateUrl(string url, bool replace);
    }

    public class SilverJsHandler : ISilverJsHandler
    {
        private readonly IJSRuntime js;
        private IJSObjectReference module;

        public SilverJsHandler(IJSRuntime js)
        {
            this.js = js;
        }

        /// <summary>
        /// ??= assigns only while module is null, so a failed import leaves it null and the next
        /// call tries again.
        /// </summary>
        private async Task<IJSObjectReference> Module() =>
            module ??= await js.InvokeAsync<IJSObjectReference>("import", "./js/silverJsHandler.js");

        public async Task<bool> Confirm(string message) => await (await Module()).InvokeAsync<bool>("confirmMessage", message);
        public async Task Alert(string message) => await (await Module()).InvokeVoidAsync("alertMessage", message);
        public async Task CopyToClipboard(string text) => await (await Module()).InvokeVoidAsync("copyToClipboard", text);
        public async Task DownloadFileFromByteArray(string fileName, byte[] bytes) => await (await Module()).InvokeVoidAsync("downloadFile", fileName, bytes);
        /// <summary>
        /// The JS interop serializer matches fields by name, ignoring case, so fields href and
        /// pathname in the returned object fill Href and Pathname.
        /// </summary>
        public async Task<BrowserLocation> GetLocation() => await (await Module()).InvokeAsync<BrowserLocation>("getLocation");
        public async Task UpdateUrl(string url, bool replace) => await (await Module()).InvokeVoidAsync("updateUrl", url, replace);
    }

    public class BrowserLocation
    {
        public string Href { get; set; }
        public string Pathname { get; set; }
    }
}
