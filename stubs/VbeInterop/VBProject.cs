// Stand-in for Microsoft.Vbe.Interop, the Office VBA extensibility interop assembly (the VBA
// project of an Excel workbook, reached through Workbook.VBProject of the ExcelInterop stand-in).
// Excel is a host program that cannot run here, so this is a plain in-memory model with only the
// members this project calls: VBComponents.Add makes a component, and CodeModule.AddFromString
// keeps the code text it is given. Nothing is compiled or run, and nothing is written into the
// saved workbook.
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Vbe.Interop
{
    public enum vbext_ComponentType { vbext_ct_StdModule = 1 }

    public class VBProject
    {
        public VBComponents VBComponents { get; } = new VBComponents();
    }

    public class VBComponents
    {
        private readonly List<VBComponent> items = new List<VBComponent>();

        public VBComponent Add(vbext_ComponentType ComponentType)
        {
            var component = new VBComponent();
            items.Add(component);
            return component;
        }
    }

    public class VBComponent
    {
        public CodeModule CodeModule { get; } = new CodeModule();
    }

    public class CodeModule
    {
        private readonly StringBuilder code = new StringBuilder();

        // Appends the text as given; the code is only kept.
        public void AddFromString(string String) { code.Append(String); }
    }
}
