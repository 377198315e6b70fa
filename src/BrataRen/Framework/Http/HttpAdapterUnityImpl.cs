using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.Http
{
  /// <summary>
  /// GET over http(s) on a background task; the handler runs on the main thread from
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
      if (i_url == null || !(i_url.StartsWith("http://") || i_url.StartsWith("https://")))
      {
        i_handler(null, HttpError.InvalidUrl, null, null, null);
        return;
      }
      coroutineController.StartCoroutine(get(i_url, i_handler, i_binary));
    }

    private IEnumerator get(string i_url, HttpResponseHandler i_handler, bool i_binary)
    {
      Task<Response> task = fetch(i_url);
      while (!task.IsCompleted)
      {
        yield return null;
      }
      Response response = task.Result;
      if (response.error != HttpError.None)
      {
        string payload = response.body != null && response.body.Length > 0 ? Encoding.UTF8.GetString(response.body) : null;
        i_handler(null, response.error, null, payload, null);
      }
      else
      {
        i_handler(i_binary ? null : Encoding.UTF8.GetString(response.body), HttpError.None, response.body, null, null);
      }
    }

    private async Task<Response> fetch(string i_url)
    {
      Response response = new Response();
      try
      {
        using (CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
        using (HttpResponseMessage message = await client.GetAsync(i_url, cancel.Token))
        {
          response.body = await message.Content.ReadAsByteArrayAsync(cancel.Token);
          if (!message.IsSuccessStatusCode)
          {
            response.error = HttpError.ServerError;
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
    }
  }
}
