/*
 * Uploads a package to an HTTP feed as a multipart PUT sent through a NuGet HttpSource. The path
 * overload opens the file and passes the stream to the stream overload, which builds the request
 * in a factory callback and throws on a non-success response.
 */
namespace RENDALOR.Web.Content
{
	using System;
	using System.IO;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using System.Threading;
	using System.Threading.Tasks;
	using NuGet.Common;
	using NuGet.Protocol;

	public class HttpPackagePusher : PackagePusher
	{
		#region Fields
		private readonly string _destinationApiKey;
		private readonly HttpSource _httpSource;
		#endregion

		#region Constructors & Destructors
		public HttpPackagePusher(string pushUrl, string destinationApiKey, HttpSource httpSource, ILogger logger) : base(pushUrl, logger)
		{
			this._destinationApiKey = destinationApiKey;
			this._httpSource = httpSource;
		}
		#endregion

		#region Methods
		public override async Task PushAsync(string packagePath, CancellationToken token)
		{
			using (FileStream stream = new FileStream(packagePath, FileMode.Open))
			{
				await this.PushAsync(stream, token).ConfigureAwait(false);
			}
		}

		public async Task PushAsync(Stream packageStream, CancellationToken token)
		{
			await this._httpSource.ProcessResponseAsync(new HttpSourceRequest(() =>
			{
				// The stream is rewound each time the factory builds a request, so every attempt
				// sends the whole package.
				packageStream.Position = 0;
				StreamContent content = new StreamContent(packageStream)
				{
					Headers = { ContentType = MediaTypeHeaderValue.Parse("application/octet-stream") }
				};

				var body = new MultipartFormDataContent
				{
					{ content, "package", "package.nupkg" }
				};

				var requestMessage = HttpRequestMessageFactory.Create(HttpMethod.Put, this._pushUrl, new HttpRequestMessageConfiguration(null, false));
				requestMessage.Content = body;
				// Chunked transfer sends the body without a precomputed Content-Length.
				requestMessage.Headers.TransferEncodingChunked = true;

				// The API key header is added only when the key is non-empty.
				if (!string.IsNullOrEmpty(this._destinationApiKey))
				{
					requestMessage.Headers.Add("X-NuGet-ApiKey", this._destinationApiKey);
				}

				return requestMessage;
			}), response => {
				// A non-success status throws HttpRequestException, and the returned zero is not
				// used.
				response.EnsureSuccessStatusCode();
				return Task.FromResult(0);
			}, this._logger, token).ConfigureAwait(false);
		}
		#endregion
	}
}
