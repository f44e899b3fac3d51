/*
 * Posts a SOAP envelope as UTF-8 XML to the URL given at construction and returns the response
 * body as a string. Each call builds a new request with default credentials and keep-alive off. An
 * HTTP error response has its body read and raised as the message of a new exception.
 */
using System;
using System.Text;
using System.Net;
 

namespace VALRELIO.Portal.Service
{
    public class SoapHttpClient
    {
        private string url;
        public SoapHttpClient(string url)
        {
            this.url = url;
        }
        public string RequestResponse(string envelope)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)System.Net.WebRequest.Create(url);
            httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
            httpWebRequest.KeepAlive = false;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml;charset=utf-8";
            System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
            byte[] sendData = encoder.GetBytes(envelope);
            // ContentLength must be the encoded byte count, not the string length. For example,
            // "中" is one char but three UTF-8 bytes.
            httpWebRequest.ContentLength = sendData.Length;

            using (System.IO.Stream requestStream = httpWebRequest.GetRequestStream())
            {
                requestStream.Write(sendData, 0, sendData.Length);
                // The body has to be fully written to the request stream before GetResponse sends
                // the request.
                requestStream.Close();
                try
                {
                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        using (System.IO.StreamReader rd = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                        {
                            return rd.ReadToEnd();
                        }
                    }
                }
                catch (WebException exp)
                {
                    HttpWebResponse errResp = (HttpWebResponse)exp.Response;
                    // Response is null for failures with no HTTP reply, such as a DNS failure or a
                    // timeout. Those are rethrown unchanged.
                    if (errResp == null)
                    {
                        throw;
                    }

                    System.IO.StreamReader rd = new System.IO.StreamReader(errResp.GetResponseStream());
                    string err = rd.ReadToEnd();

                    // For a reply such as a 500 carrying a SOAP fault, the server's text becomes
                    // the message and the WebException is kept as the inner exception.
                    throw new Exception(err, exp);
                }
                catch (Exception exp)
                {
                    throw exp;
                }
            }
        }
    }

}
