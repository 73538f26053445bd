/*
 * Keeps one registry per S3Settings ID for the whole process and holds those settings for building
 * CloudFront API wrappers. The constructor is private, so GetInstance is the only way to obtain an
 * instance. It creates the instance on first request under a static lock and returns that same
 * object for later requests with the same ID. createApi builds a new client from the stored key
 * and secret on every call.
 */
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using System;
using System.Collections.Generic;

internal class CloudFrontClientRegistry
{
    private static Dictionary<string, CloudFrontClientRegistry> _clients = new Dictionary<string, CloudFrontClientRegistry>();
    public static CloudFrontClientRegistry GetInstance(S3Settings settings)
    {
        lock (_createLock)
        {
            // The check and the insert share one lock, so concurrent callers with the same ID all
            // receive the same instance.
            if (!_clients.ContainsKey(settings.ID))
            {
                _clients[settings.ID] = new CloudFrontClientRegistry(settings);
            }

            return _clients[settings.ID];
        }
    }

    private static object _createLock = new object();

    private S3Settings _s3Settings;

    private Dictionary<string, Distribution> _distributions;

    private object _lockCreateObj = new object();


    private CloudFrontClientRegistry(S3Settings settings)
    {
        if (settings == null)
        {
            throw new ArgumentNullException(StringTable.GetString236());
        }

        _s3Settings = settings;
    }

    private CloudFrontApi createApi()
    {
        CloudFrontClient cfClient = new CloudFrontClient(_s3Settings, _s3Settings.AWSKey, _s3Settings.AWSSecret);
        return new CloudFrontApi(cfClient);
    }
}
