// Stand-in for Prism 4 (not served here): the parts that the module uses.
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType) : base(typeof(IModule))
        {
        }
    }
}

namespace Microsoft.Practices.Prism.Logging
{
    public interface ILoggerFacade
    {
    }

    /// <summary>
    /// Empty here, unlike Prism's TextLogger, which writes entries to a TextWriter.
    /// </summary>
    public class TextLogger : ILoggerFacade
    {
    }
}

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
    }
}
