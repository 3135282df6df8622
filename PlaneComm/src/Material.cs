/*
 * Material lookup for one drawing at a time. SetMaterialList must run before GetMaterialById. It
 * fills a static dictionary from the document's own records, then gathers every materialMapVoId,
 * edgesVoId or materialId value anywhere in the document that the dictionary lacks. When an
 * address is given, those ids are fetched by HTTP POST. The dictionary is process-wide, so each
 * new drawing replaces the previous one's materials.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlaneComm
{
    /// <summary>
    /// 材料：名称与轮廓节点 Point（含 &lt;Path value="x,y|x,y|…"/&gt;，mm）。
    /// </summary>
    public class Material
    {
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public XElement Point { get; set; }
    }

    /// <summary>
    /// 报价列表的一行。
    /// </summary>
    public class MaterialList
    {
        public string Series { get; set; } = "";
        public string Name { get; set; } = "";
        public string MaterialId { get; set; } = "";
        public string MaterialName { get; set; } = "";

        /// <summary>加入列表；已有相同 Series、Name、MaterialId 的行时不重复加入</summary>
        public static void AddList(IList<MaterialList> list, MaterialList ml)
        {
            // The match uses all three keys; MaterialName is not compared, so the first row's name
            // is kept.
            if (!list.Any(m => m.Series == ml.Series && m.Name == ml.Name && m.MaterialId == ml.MaterialId))
            {
                list.Add(ml);
            }
        }
    }

    /// <summary>
    /// 当前图纸的材料表。SetMaterialList replaces it on every drawing: first the document's own
    /// Materials/Material records, then the ids the document uses but does not hold are asked of
    /// the service at Address (command Material/GetMaterialList). Ids that stay unknown give null.
    /// </summary>
    public static class CommMaterial
    {
        static Dictionary<string, Material> materials = new Dictionary<string, Material>();
        // 文档中引用材料 id 的属性
        static readonly string[] idAttributes = { "materialMapVoId", "edgesVoId", "materialId" };

        public static void SetMaterialList(XElement xe, string Address, string AuthCode)
        {
            // A fresh dictionary on each call, so ids from an earlier drawing never carry into
            // this one.
            materials = new Dictionary<string, Material>();
            foreach (XElement m in xe.Elements("Materials").Elements("Material"))
            {
                Material mt = new Material
                {
                    Id = (string)m.Attribute("id") ?? "",
                    Name = (string)m.Attribute("name") ?? "",
                    Point = m.Element("Point")
                };
                // Records without an id are dropped, and a repeated id keeps the last record read.
                if (mt.Id != "")
                {
                    materials[mt.Id] = mt;
                }
            }
            // Descendants covers the whole tree, not only Parts; Distinct puts each missing id
            // into the request once.
            List<string> missing = xe.Descendants().Attributes()
                .Where(a => idAttributes.Contains(a.Name.LocalName) && a.Value != "" && !materials.ContainsKey(a.Value))
                .Select(a => a.Value).Distinct().ToList();
            // Without an address, the missing ids stay unknown and GetMaterialById returns null
            // for them.
            if (missing.Count > 0 && !string.IsNullOrEmpty(Address))
            {
                foreach (Material mt in GetFromService(Address, AuthCode, missing))
                {
                    materials[mt.Id] = mt;
                }
            }
        }

        public static Material GetMaterialById(string id)
        {
            Material m;
            // A null id returns null here instead of reaching TryGetValue, which throws on a null
            // key.
            if (id != null && materials.TryGetValue(id, out m))
            {
                return m;
            }
            return null;
        }

        // 向服务查询材料：POST command=Material/GetMaterialList&params={"authCode":..,"ids":[..]}
        // 回复 {"Status":200,"JSON":"[{\"Id\":..,\"Name\":..,\"Path\":\"x,y|..\"}]"}；出错或不可达时返回空表
        static IList<Material> GetFromService(string Address, string AuthCode, IList<string> ids)
        {
            IList<Material> res = new List<Material>();
            try
            {
                string param = JsonConvert.SerializeObject(new { authCode = AuthCode, ids = ids });
                string reply;
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    NameValueCollection form = new NameValueCollection();
                    form.Add("command", "Material/GetMaterialList");
                    form.Add("params", param);
                    // UploadValues sends the form url-encoded, and the reply bytes are decoded as
                    // UTF-8.
                    reply = Encoding.UTF8.GetString(wc.UploadValues(Address, "POST", form));
                }
                JObject jo = JObject.Parse(reply);
                // A missing Status or JSON field throws here and is caught below.
                if ((int)jo["Status"] != 200)
                {
                    return res;
                }
                // The JSON field holds a second JSON text inside a string, so that text is parsed
                // again.
                foreach (JToken t in JArray.Parse((string)jo["JSON"]))
                {
                    string path = (string)t["Path"] ?? "";
                    // The service path is wrapped in the same Point/Path shape as document
                    // materials, so callers read both kinds alike.
                    res.Add(new Material
                    {
                        Id = (string)t["Id"] ?? "",
                        Name = (string)t["Name"] ?? "",
                        Point = new XElement("Point", new XElement("Path", new XAttribute("value", path)))
                    });
                }
            }
            catch (Exception)
            {
                // 离线或服务异常：这些 id 保持未知
            }
            // If parsing fails partway, the materials read before the failure are still returned.
            return res;
        }
    }
}
