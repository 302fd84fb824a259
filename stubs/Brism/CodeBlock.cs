// Stand-in for Brism's CodeBlock: a <pre><code> with the code, optionally with line numbers (no highlighting).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Brism
{
    public enum CodeLanguage { Sql }

    public class CodeBlock : ComponentBase
    {
        [Parameter] public CodeLanguage Language { get; set; }
        [Parameter] public string Code { get; set; }
        [Parameter] public bool EnableLineNumbers { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var css = "language-" + Language.ToString().ToLowerInvariant();
            b.OpenElement(0, "pre");
            b.AddAttribute(1, "class", EnableLineNumbers ? css + " line-numbers" : css);
            b.OpenElement(2, "code");
            b.AddAttribute(3, "class", css);
            if (!EnableLineNumbers) b.AddContent(4, Code);
            else
            {
                var lines = (Code ?? "").Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    b.OpenElement(5, "span");
                    b.AddAttribute(6, "class", "line-number text-muted user-select-none");
                    b.AddContent(7, (i + 1).ToString().PadLeft(lines.Length.ToString().Length) + "  ");
                    b.CloseElement();
                    b.AddContent(8, i < lines.Length - 1 ? lines[i] + "\n" : lines[i]);
                }
            }
            b.CloseElement();
            b.CloseElement();
        }
    }
}
