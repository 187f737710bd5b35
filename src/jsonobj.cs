/*
 * Receives the Name, Param and Pagination fields of a request body as strings when Program
 * deserializes the body with Json.NET.
 */
namespace BasicData
{
    /// <summary>
    /// 请求对象：存储过程/SQL名称，参数，分页
    /// </summary>
    public class jsonobj
    {
        public string Name { get; set; }
        public string Param { get; set; }
        public string Pagination { get; set; }
    }
}
