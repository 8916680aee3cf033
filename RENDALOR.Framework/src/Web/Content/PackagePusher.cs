/*
 * Base for package pushers, which implement PushAsync for the package file at a path using the
 * stored push URL and logger.
 */
using NuGet.Common;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Web.Content
{
    public abstract class PackagePusher
    {
        protected readonly string _pushUrl;
        protected ILogger _logger;

        public abstract Task PushAsync(string packagePath, CancellationToken token);

        protected PackagePusher(string pushUrl, ILogger logger)
        {
            _pushUrl = pushUrl;
            _logger = logger;
        }
    }
}
