/*
 * Holds one parameter as a name and a string value, plus an output flag.
 */
namespace DataLinkMesWork
{
    /// <summary>
    /// 参数：名称，值，是否输出参数
    /// </summary>
    public struct ParamData
    {
        public string name;
        public string value;
        public bool isOutPut;
    }
}
