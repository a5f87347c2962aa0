using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;
using BraraVan.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Logging;
using BraraVan.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using BraraVan.Infrastructure.Common;

namespace BraraVan.Modules.Vnc
{
    /// <summary>
    /// Exported through MEF so Prism can discover and load this module; it holds no state and
    /// registers nothing itself.
    /// </summary>
    [ModuleExport(typeof(VncModule))]
    public class VncModule : IModule
    {
        public void Initialize()
        {
        }
        public VncModule()
        {

        }
    }
}
