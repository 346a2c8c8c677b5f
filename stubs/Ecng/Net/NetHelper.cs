// Stand-in for the maker's Ecng.Net library: a web client with a timeout and a WCF call helper.
namespace Ecng.Net
{
	using System;
	using System.Net;
	using System.ServiceModel;

	/// <summary>
	/// A <see cref="WebClient"/> with a timeout and decompression.
	/// </summary>
	public class WebClientEx : WebClient
	{
		/// <summary>The request timeout.</summary>
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

		/// <summary>The accepted compressions.</summary>
		public DecompressionMethods DecompressionMethods { get; set; }

		/// <inheritdoc />
		protected override WebRequest GetWebRequest(Uri address)
		{
			var request = base.GetWebRequest(address);
			request.Timeout = (int)Timeout.TotalMilliseconds;

			if (request is HttpWebRequest http)
				http.AutomaticDecompression = DecompressionMethods;

			return request;
		}
	}

	/// <summary>
	/// WCF helpers.
	/// </summary>
	public static class NetHelper
	{
		/// <summary>
		/// Create a channel, call it and close it (abort it on a fault).
		/// </summary>
		public static TResult Invoke<TChannel, TResult>(this ChannelFactory<TChannel> factory, Func<TChannel, TResult> func)
		{
			if (factory == null)
				throw new ArgumentNullException(nameof(factory));

			if (func == null)
				throw new ArgumentNullException(nameof(func));

			var channel = factory.CreateChannel();
			var comm = (ICommunicationObject)channel;

			try
			{
				var result = func(channel);
				comm.Close();
				return result;
			}
			catch
			{
				comm.Abort();
				throw;
			}
		}
	}
}
