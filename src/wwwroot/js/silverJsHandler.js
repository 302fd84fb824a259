// Browser functions of ISilverJsHandler.
export function confirmMessage(message) { return confirm(message); }
export function alertMessage(message) { alert(message); }
export function copyToClipboard(text) { return navigator.clipboard.writeText(text); }
export function downloadFile(fileName, bytes) {
    const url = URL.createObjectURL(new Blob([bytes], { type: "application/octet-stream" }));
    const link = document.createElement("a");
    link.href = url;
    link.download = fileName;
    link.click();
    URL.revokeObjectURL(url);
}
export function getLocation() { return { href: location.href, pathname: location.pathname }; }
export function updateUrl(url, replace) {
    if (replace) history.replaceState(history.state, "", url);
    else history.pushState(history.state, "", url);
}
