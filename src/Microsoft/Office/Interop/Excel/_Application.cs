/*
 * Declares the one member of Excel's COM application interface that this program uses, the Visible
 * property, reached through dispatch ID 558.
 */
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// ComImport with TypeIdentifier and the GUID lets this local declaration stand for Excel's own
    /// interface type. The match is made by GUID rather than through a referenced interop assembly.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Reflection.DefaultMemberAttribute("_Default")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("000208D5-0000-0000-C000-000000000046")]
    public interface _Application
    {
        bool Visible
        {
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(558)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(558)]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }
}
