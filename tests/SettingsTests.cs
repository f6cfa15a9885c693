/*
 * Checks the sectioned key-value store. Typed setters and getters are tested with fallbacks, along
 * with listing and erasing sections and parameters and XML text with base64 binary values. Also
 * covered are loads that fail without losing data, and the file-bound variant that saves to and
 * reloads a named file. Each test starts from a fresh store, and the file tests delete their
 * temporary files in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MiscLib;
using Xunit;

namespace MiscLib.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void TypedValuesWithDefaults()
        {
            Settings s = new Settings();
            Guid g = Guid.NewGuid();
            s.SetInteger("a", "int", -5);
            s.SetLong("a", "long", 1L << 40);
            s.SetBool("a", "bool", true);
            s.SetFloat("a", "float", 1.5f);
            s.SetDouble("a", "double", 1234.5);
            s.SetString("a", "string", "text");
            s.SetGuid("a", "guid", g);
            s.SetData("a", "data", new byte[] { 1, 2 });

            Assert.Equal(-5, s.GetInteger("a", "int"));
            Assert.Equal(1L << 40, s.GetLong("a", "long"));
            Assert.True(s.GetBool("a", "bool"));
            Assert.Equal(1.5f, s.GetFloat("a", "float"));
            Assert.Equal(1234.5, s.GetDouble("a", "double"));
            // A double can be read back as the text "1234.5", since values of different types
            // share the same store.
            Assert.Equal("1234.5", s.GetString("a", "double"));
            Assert.Equal("text", s.GetString("a", "string"));
            Assert.Equal(g, s.GetGuid("a", "guid", Guid.Empty));
            Assert.Equal(new byte[] { 1, 2 }, s.GetData("a", "data"));

            // A missing section or parameter yields the supplied default.
            Assert.Equal(7, s.GetInteger("a", "none", 7));
            Assert.Equal(7, s.GetLong("b", "none", 7));
            Assert.True(s.GetBool("a", "none", true));
            Assert.Equal("d", s.GetString("b", "x", "d"));
            // A missing binary value yields null.
            Assert.Null(s.GetData("a", "none"));
            // Text that does not parse behaves differently by type. GetGuid returns the default;
            // GetLong returns 0, not the default 7; GetBool on "-5" returns false, not the default
            // true.
            Assert.Equal(g, s.GetGuid("a", "string", g));
            Assert.Equal(0, s.GetLong("a", "string", 7));
            Assert.False(s.GetBool("a", "int", true));
        }

        [Fact]
        public void SectionsAndParameters()
        {
            Settings s = new Settings();
            s.SetString("one", "p", "1");
            s.SetString("one", "q", "2");
            s.SetString("two", "r", "3");
            Assert.Equal(new[] { "one", "two" }, s.ReadSections());
            Assert.True(s.SectionExists("one"));
            Assert.True(s.ParameterExists("one", "p"));
            Assert.False(s.ParameterExists("one", "r"));
            Assert.False(s.ParameterExists("three", "p"));
            // The indexer gives null for unknown names at both levels instead of throwing.
            Assert.Null(s["three"]);
            Assert.Equal("2", s["one"]["q"].Value);
            Assert.Null(s["one"]["r"]);

            List<string> names = new List<string>();
            // Enumerating a section yields Parameter objects, here p then q.
            foreach (Parameter p in s["one"])
                names.Add(p.Name + "=" + p.Value);
            Assert.Equal(new[] { "p=1", "q=2" }, names);

            // EraseParameter reports whether anything was removed; a repeat call and an unknown
            // section both give false.
            Assert.True(s.EraseParameter("one", "p"));
            Assert.False(s.EraseParameter("one", "p"));
            Assert.False(s.EraseParameter("three", "p"));
            Assert.Equal(new[] { "q" }, s["one"].ReadParameters());
            s.EraseSection("two");
            Assert.False(s.SectionExists("two"));
        }

        [Fact]
        public void XmlRoundTripsWithBase64Data()
        {
            Settings s = new Settings();
            s.SetString("sec", "text", "a<b");
            s.SetData("sec", "bin", new byte[] { 0, 255 });
            string xml = s.SaveAsString();
            // Binary values are stored as base64 with type binary: bytes 0 and 255 become AP8=.
            Assert.Contains("<param name=\"bin\" type=\"binary\">AP8=</param>", xml);

            Settings t = new Settings();
            // Text before the XML does not stop the load.
            t.LoadFromString("junk" + xml);
            Assert.Equal("a<b", t.GetString("sec", "text"));
            Assert.Equal(new byte[] { 0, 255 }, t.GetData("sec", "bin"));

            // A param without a type attribute can still be read as an integer. This load replaced
            // the earlier sections, so only x remains.
            t.LoadFrom(Encoding.UTF8.GetBytes("<settings><section name=\"x\"><param name=\"y\">1</param></section></settings>"));
            Assert.Equal(new[] { "x" }, t.ReadSections());
            Assert.Equal(1, t.GetInteger("x", "y"));

            string file = Path.GetTempFileName();
            try
            {
                s.SaveAs(file);
                t.LoadFrom(file);
                Assert.Equal(new byte[] { 0, 255 }, t.GetData("sec", "bin"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FailedLoadsKeepTheSettings()
        {
            Settings s = new Settings();
            s.SetString("a", "b", "c");
            // A missing file, unclosed XML and plain text all fail without throwing, and the
            // earlier value survives each of them.
            s.LoadFrom(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            s.LoadFrom(Encoding.UTF8.GetBytes("<settings>"));
            s.LoadFromString("no xml");
            Assert.Equal("c", s.GetString("a", "b"));
        }

        [Fact]
        public void XmlSettingsFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                XmlSettings first = new XmlSettings();
                // The file name is set after construction; Save writes to it.
                first.FileName = file;
                first.SetInteger("form", "period", 2000);
                first.Save();

                XmlSettings second = new XmlSettings(file);
                Assert.Equal(2000, second.GetInteger("form", "period"));
                second.SetInteger("form", "period", 5);
                // Load discards the unsaved 5 and restores 2000 from the file.
                second.Load();
                Assert.Equal(2000, second.GetInteger("form", "period"));
            }
            finally
            {
                File.Delete(file);
            }
            // Saving with no file name set throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new XmlSettings().Save());
        }
    }
}
