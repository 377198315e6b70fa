using System.Collections.Generic;

namespace BrataRen.Framework.Http
{
  public enum HttpError
  {
    None,
    InvalidUrl,
    Timeout,
    NetworkError,
    ServerError
  }

  /// <summary>
  /// On success text (unless binary) and bytes are set; on an error the body, if any, is the
  /// error payload.
  /// </summary>
  public delegate void HttpResponseHandler(string i_responseText, HttpError i_httpError, byte[] i_responseBytes,
                                           string i_errorPayload, Dictionary<string, string> i_responseHeaders);

  public interface IHttpAdapter
  {
    void Get(string i_url, HttpResponseHandler i_handler, bool i_binary, bool i_withHeaders);
  }
}
