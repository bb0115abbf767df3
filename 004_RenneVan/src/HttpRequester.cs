/*
 * Sends single HTTP requests through HttpWebRequest, using a method and content type fixed at
 * construction. Send writes a text body before reading the response, while Execute and Fetch only
 * read it. Each call can replace the stored Url for itself and for later calls, stores the status
 * code when a response arrives, and returns the response text. A WebException while getting the
 * response makes a call return null.
 */
using System;
using System.Net;
using System.IO;

namespace RenneVan
{
	public class HttpRequester
	{
		private string ContentType { get; set; } = "application/json";
		private string Method { get; set; } = "GET";
		private string Url { get; set; } = "";

		/// <summary>
		/// Keeps its previous value when a call returns null.
		/// </summary>
		public int StatusCode;
	
		private WebHeaderCollection headers = new WebHeaderCollection { };
		
		public HttpRequester(string url, string method = "GET", string contentType = "application/json")
		{
			ContentType = contentType;
			Method = method;
			Url = url;
		}

		public string Send(string body, string url = null)
		{
			// A null or empty url keeps the stored Url from the constructor or an earlier call.
			if (!String.IsNullOrEmpty(url))
			{
				Url = url;
			}

			var httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
			httpWebRequest.ContentType = ContentType;
			httpWebRequest.Method = Method;

			// Disposing the writer closes the request stream, which completes the body before
			// GetResponse is called.
			using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
			{
				streamWriter.Write(body);
			}

			try
			{
				var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				StatusCode = (int)httpResponse.StatusCode;

				using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					return streamReader.ReadToEnd();
				}
			}
			catch (System.Net.WebException)
			{
				return null;
			}
		}
		

		public string Execute(string url = null)
		{
			if (!String.IsNullOrEmpty(url))
			{
				Url = url;
			}

			var httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
			httpWebRequest.ContentType = ContentType;
			httpWebRequest.Method = Method;

			try
			{
				var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				StatusCode = (int)httpResponse.StatusCode;

				using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					return streamReader.ReadToEnd();
				}
			}
			catch (WebException)
			{
				return null;
			}
		}
		
		public string Fetch(string url = null)
		{
			if (!String.IsNullOrEmpty(url))
			{
				Url = url;
			}

			var httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
			httpWebRequest.ContentType = ContentType;
			httpWebRequest.Method = Method;

			try
			{
				var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				StatusCode = (int)httpResponse.StatusCode;

				using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					return streamReader.ReadToEnd();
				}
			}
			catch (WebException)
			{
				return null;
			}
		}
	}
}
