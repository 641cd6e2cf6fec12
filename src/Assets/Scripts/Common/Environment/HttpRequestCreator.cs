/*
 * Implements IWebRequestCreate by passing each URI to WebRequest.CreateDefault.
 */
using System;
using System.Net;


namespace Assets.Scripts.Common.Environment
{
    public class HttpRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateDefault(uri);
        }
    }
}
