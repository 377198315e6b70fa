using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.Http
{
  /// <summary>
  /// GET over http(s) or file:// on a background task; the handler runs on the main thread from
  /// a coroutine. Any other address fails at once with InvalidUrl.
  /// </summary>
  public class HttpAdapterUnityImpl : IHttpAdapter
  {
    private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

    private readonly ICoroutineController coroutineController;
    private readonly float timeout;

    public HttpAdapterUnityImpl(ICoroutineController i_coroutineController, float i_timeout)
    {
      coroutineController = i_coroutineController;
      timeout = i_timeout;
    }

    public void Get(string i_url, HttpResponseHandler i_handler, bool i_binary, bool i_withHeaders)
    {
      if (i_url == null || !(i_url.StartsWith("http://") || i_url.StartsWith("https://") || i_url.StartsWith("file://")))
      {
        i_handler(null, HttpError.InvalidUrl, null, null, null);
        return;
      }
      coroutineController.StartCoroutine(get(i_url, i_handler, i_binary, i_withHeaders));
    }

    private IEnumerator get(string i_url, HttpResponseHandler i_handler, bool i_binary, bool i_withHeaders)
    {
      Task<Response> task = fetch(i_url, i_withHeaders);
      while (!task.IsCompleted)
      {
        yield return null;
      }
      Response response = task.Result;
      if (response.error != HttpError.None)
      {
        string payload = response.body != null && response.body.Length > 0 ? Encoding.UTF8.GetString(response.body) : null;
        i_handler(null, response.error, null, payload, response.headers);
      }
      else
      {
        i_handler(i_binary ? null : Encoding.UTF8.GetString(response.body), HttpError.None, response.body, null, response.headers);
      }
    }

    private async Task<Response> fetch(string i_url, bool i_withHeaders)
    {
      Response response = new Response();
      try
      {
        if (i_url.StartsWith("file://"))
        {
          response.body = await File.ReadAllBytesAsync(new Uri(i_url).LocalPath);
          return response;
        }
        using (CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
        using (HttpResponseMessage message = await client.GetAsync(i_url, cancel.Token))
        {
          response.body = await message.Content.ReadAsByteArrayAsync(cancel.Token);
          if (!message.IsSuccessStatusCode)
          {
            response.error = HttpError.ServerError;
          }
          if (i_withHeaders)
          {
            response.headers = new Dictionary<string, string>();
            foreach (KeyValuePair<string, IEnumerable<string>> header in message.Headers)
            {
              response.headers[header.Key] = string.Join(",", header.Value);
            }
          }
        }
      }
      catch (OperationCanceledException)
      {
        response.error = HttpError.Timeout;
      }
      catch (Exception)
      {
        response.error = HttpError.NetworkError;
      }
      return response;
    }

    private class Response
    {
      public HttpError error;
      public byte[] body;
      public Dictionary<string, string> headers;
    }
  }
}
