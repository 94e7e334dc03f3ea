using Welririx.Core.Business;

namespace Welririx.Core.DataOutput
{
    /// <summary>
    /// Fills a keyword template from business components and writes the output file.
    /// </summary>
    public interface IKeywordSetup
    {
        Result DoComponentOutput(IComponent p_objComponent, string p_sTemplateFile, string p_sOutputFile);
        Result DoCollectionsOutput(IComponentCollection p_objComponents, string p_sTemplateFile, string p_sOutputFile);
    }
}
