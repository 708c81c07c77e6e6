using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace AppTests
{
    public class StartTests
    {
        /// <summary>
        /// The Flocalc plug-in, its report plug-in and its schedule provider load their views by
        /// pack URIs such as /Mitevik.Flocalc;Component/View/FlocalcDictionary.xaml, which WPF looks
        /// up as "view/flocalcdictionary.baml" in the assembly's resources. Without them MEF cannot
        /// build the plug-in and the shell starts with nothing to launch. Read without WPF, which
        /// Mono lacks.
        /// </summary>
        [Fact]
        public void FlocalcDictionariesAreCompiledUnderThePathsTheirPackUrisName()
        {
            Assembly flocalc = Assembly.Load("Mitevik.Flocalc");
            string[] names;
            using (var reader = new ResourceReader(flocalc.GetManifestResourceStream("Mitevik.Flocalc.g.resources")))
            {
                names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToArray();
            }

            Assert.Contains("view/flocalcdictionary.baml", names);
            Assert.Contains("scheduler/workbookscheduledictionary.baml", names);
            Assert.Contains("reporting/parameterview/parameterdictionary.baml", names);
        }
    }
}
