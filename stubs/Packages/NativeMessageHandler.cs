// Stand-in for ModernHttpClient's NativeMessageHandler (the package is not served here): a plain
// HttpClientHandler whose responses carry their body as a StreamContent, as the native handlers' do.
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            if (response.Content == null)
                return response;

            var body = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
            var content = new StreamContent(body);
            foreach (var header in response.Content.Headers)
                content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            response.Content = content;
            return response;
        }
    }
}
