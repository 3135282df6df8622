namespace _evvaRen.Models
{
    /// <summary>
    /// CAD任务：Content为"{Base64}"加zlib压缩的UTF-8 XML的Base64
    /// </summary>
    public class Queues
    {
        public string Content { get; set; }
    }
}
