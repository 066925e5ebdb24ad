/*
 * Holds one transaction type as three strings set once by the constructor: its code, its sign and
 * its name.
 */
namespace WPFExcelReport
{
    /// <summary>
    /// 交易类型：代码、增减符号及名称。
    /// </summary>
    public class TrisType
    {
        public string Code;
        public string Sign;
        public string Name;

        public TrisType(string strCode, string strSign, string strName)
        {
            Code = strCode;
            Sign = strSign;
            Name = strName;
        }
    }

    public class WGSummary
    {
    }
}
