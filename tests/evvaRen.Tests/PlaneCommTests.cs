/*
 * Checks the parsing layer on one small cupboard layout. ParseXML2 builds the Part/Model tree with
 * parent links and culture-independent numbers. ParseProject.ParsePrj lifts a group's children to
 * top level in world coordinates and moves the group's own models into a holder part. CommMaterial
 * resolves material ids from the document first, and asks a material service only for ids the
 * document lacks. Read parses a fresh ProjectV2 on each call, so tests never share a tree. The
 * service test runs a local HttpListener that records the posted command and ids and answers
 * according to the auth code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlaneComm;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>
    /// The rules the parser jobs rest on: ParseXML2's tree, ParseProject's group dissolving,
    /// Part.Clone and CommMaterial (document, service, unknown ids).
    /// </summary>
    public class PlaneCommTests
    {
        /// <summary>
        /// A group at (1000,500,10) turned 90 holds a unit and a faucet model. The unit has width
        /// 600.5, a side board at 582.5 and a knob. The decimals catch culture-dependent parsing.
        /// The board's edge material M9 is absent from Materials, which makes it the one id left
        /// for the service.
        /// </summary>
        const string Layout =
            "<CabinetLayout type='cupboard'>" +
            "<Materials><Material id='M1' name='暖白'><Point><Path value='0,0|30,0|30,40'/></Point></Material></Materials>" +
            "<Parts>" +
            "<Part type='group' groupRule='split' RoomUID='R1' posX='1000' posY='500' posZ='10' rotateZ='90'>" +
            "<Part type='unit' name='柜' posX='100' posY='0' posZ='0' rotateZ='0' width='600.5' depth='560' height='720' materialMapVoId='M1'>" +
            "<Part type='cabinet_board' name='侧板' posX='582.5' posY='0' posZ='18' width='18' depth='560' height='700' edgesVoId='M9'/>" +
            "<Model type='knob' name='拉手' posX='300' posY='-560' posZ='600' materialId='M1'/>" +
            "</Part>" +
            "<Model type='water_faucet' name='龙头' posX='0' posY='-200' posZ='0'/>" +
            "</Part>" +
            "</Parts></CabinetLayout>";

        static ProjectV2 Read()
        {
            ProjectV2 prj = new ProjectV2();
            new ParseXML2().Parse(XElement.Parse(Layout), prj);
            return prj;
        }

        [Fact]
        public void ParseXML2LinksParentsKeepsLocalPositionsInInvariantCulture()
        {
            // de-DE uses a comma as decimal separator, so culture-bound parsing of "582.5" would
            // go wrong. The finally restores the thread's culture even if Read throws.
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            ProjectV2 prj;
            try
            {
                prj = Read();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
            Part group = prj.parts.Single();
            Part unit = group.parts.Single();
            Part board = unit.parts.Single();
            Assert.Null(group.parent);
            Assert.Same(group, unit.parent);
            Assert.Same(unit, board.parent);
            // A model's parent is the part it is nested in, just as for sub-parts.
            Assert.Same(unit, unit.ms.Single().parent);
            // Local to the parent, read with '.' whatever the culture; old* hold the read values.
            Assert.Equal(new[] { 582.5, 0, 18 }, new[] { board.posX, board.posY, board.posZ });
            Assert.Equal(600.5, unit.width);
            Assert.Equal(new[] { 582.5, 0, 18 }, new[] { board.oldPosX, board.oldPosY, board.oldPosZ });
            Assert.Equal(-560, unit.ms[0].oldPosY);
            // Absent values: strings "", lists empty, bb/fb null.
            Assert.Equal("", board.RoomUID);
            Assert.Empty(board.vals);
            Assert.Null(board.bb);
            Assert.Null(board.fb);
        }

        [Fact]
        public void ParseProjectDissolvesGroupsIntoTopLevelParts()
        {
            ProjectV2 prj = Read();
            ParseProject.ParsePrj(prj);
            // The child at (100,0) in a group at (1000,500) turned 90 ends at (1000,600).
            Part unit = prj.parts.Single(p => p.type == "unit");
            Assert.Null(unit.parent);
            // Worked through: (100,0) turned 90 gives (0,100), and adding the group's (1000,500)
            // gives (1000,600). The z is 10+0 and the rotation 0+90.
            Assert.Equal(new[] { 1000.0, 600, 10, 90 }, new[] { unit.posX, unit.posY, unit.posZ, unit.rotateZ });
            // The old* values follow the lifted world values rather than the ones read from the
            // document.
            Assert.Equal(new[] { 1000.0, 600, 10, 90 }, new[] { unit.oldPosX, unit.oldPosY, unit.oldPosZ, unit.oldRotateZ });
            Assert.Equal("R1", unit.RoomUID);
            // The group's own model moves into a holder part; the group is gone.
            Assert.DoesNotContain(prj.parts, p => p.type == "group");
            // The holder part has type "". Worked through: the faucet's (0,-200) turned 90 gives
            // (200,0), and adding (1000,500) gives (1200,500).
            Model faucet = prj.parts.Single(p => p.type == "").ms.Single();
            Assert.Equal(new[] { 1200.0, 500 }, new[] { faucet.posX, faucet.posY });
            // Nested parts stay local to the lifted unit.
            Assert.Equal(582.5, unit.parts[0].posX);
        }

        [Fact]
        public void CommMaterialTakesDocumentRecordsAndLeavesUnknownIdsNull()
        {
            // With an empty URL and auth code, only the document's Materials element is used.
            CommMaterial.SetMaterialList(XElement.Parse(Layout), "", "");
            Material m = CommMaterial.GetMaterialById("M1");
            Assert.Equal("暖白", m.Name);
            Assert.Equal("0,0|30,0|30,40", (string)m.Point.Element("Path").Attribute("value"));
            // M9 is used but not held, and no service is given; an unreachable one leaves it unknown too.
            Assert.Null(CommMaterial.GetMaterialById("M9"));
            // A null id gives null rather than an exception.
            Assert.Null(CommMaterial.GetMaterialById(null));
            // A failed request must not drop the document's own records: M1 still resolves
            // afterwards.
            CommMaterial.SetMaterialList(XElement.Parse(Layout), "http://127.0.0.1:1/", "A1");
            Assert.Null(CommMaterial.GetMaterialById("M9"));
            Assert.NotNull(CommMaterial.GetMaterialById("M1"));
        }

        [Fact]
        public void CommMaterialAsksTheServiceForIdsTheDocumentLacks()
        {
            string url;
            string command = null;
            JObject param = null;
            HttpListener http = TestSupport.Serve(request =>
            {
                // The body is form-encoded, so '+' is turned back into a space before unescaping
                // each value.
                Dictionary<string, string> form = new StreamReader(request.InputStream).ReadToEnd().Split('&')
                    .Select(kv => kv.Split('=')).ToDictionary(kv => kv[0], kv => Uri.UnescapeDataString(kv[1].Replace('+', ' ')));
                command = form["command"];
                param = JObject.Parse(form["params"]);
                // The reply's JSON field holds a serialized array, so the material list is JSON
                // encoded inside JSON.
                string json = JsonConvert.SerializeObject(param["ids"].Select(id => new { Id = (string)id, Name = "服务材料" + id, Path = "0,0|10,0" }));
                object reply = (string)param["authCode"] == "A1"
                    ? new { Status = 200, JSON = json, InfoMessage = "", ErrorMessage = "" }
                    : new { Status = 500, JSON = "", InfoMessage = "", ErrorMessage = "auth" };
                return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            }, out url);
            try
            {
                CommMaterial.SetMaterialList(XElement.Parse(Layout), url, "A1");
                Assert.Equal("Material/GetMaterialList", command);
                // Of the ids used (M1 twice, M9 once), only M9 is missing from the document, so it
                // alone is asked for.
                Assert.Equal(new[] { "M9" }, param["ids"].Select(t => (string)t));
                Material m = CommMaterial.GetMaterialById("M9");
                Assert.Equal("服务材料M9", m.Name);
                Assert.Equal("0,0|10,0", (string)m.Point.Element("Path").Attribute("value"));
                Assert.Equal("暖白", CommMaterial.GetMaterialById("M1").Name);
                // A refused auth code (Status 500) leaves the id unknown.
                CommMaterial.SetMaterialList(XElement.Parse(Layout), url, "wrong");
                Assert.Null(CommMaterial.GetMaterialById("M9"));
            }
            finally
            {
                // Stopped in finally so the listener is released even when an assertion fails.
                http.Stop();
            }
        }
    }
}
