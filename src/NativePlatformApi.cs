/*
 * Static entry points for native platform calls. Each server method builds its request with the
 * caller's callbacks and returns null without sending when the request has no response object.
 * Otherwise it wraps the request with NativePlatformManager.Request and starts it with Connect,
 * and Request must come first because Connect needs the connection it returns. The connection is
 * returned so the caller can hand it to Retry later. CanMakePayments, ProductsList, Purchase and
 * Recovery differ: they only construct and return their request object, and no connection is
 * created or started here.
 */
using TalsaRa;
using UnityEngine;
using System;

public class NativePlatformApi
{
    // --------------------------------------

    public static INetworkConnection DeviceRegister(
    System.Action<NativePlatform.DeviceRegisterResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.DeviceRegisterRequest(onSuccess, onError );
        // A request whose constructor left response null is not sent; the caller gets null and no
        // callback is fired from here.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.DeviceRegisterRequest, NativePlatform.DeviceRegisterResponse, NativePlatform.DeviceRegisterResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned after Connect was called, so the caller can pass the same object to
        // NativePlatformManager.Retry.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection DeviceUpdate(
    System.Action<NativePlatform.DeviceUpdateResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.DeviceUpdateRequest(onSuccess, onError );
        // Same guard as DeviceRegister: without a response object nothing is sent and null is
        // returned.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.DeviceUpdateRequest, NativePlatform.DeviceUpdateResponse, NativePlatform.DeviceUpdateResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned already started; Retry reuses this same connection.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection ApplicationCreate(
        string frm_id, System.Action<NativePlatform.ApplicationCreateResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var param = new NativePlatform.ApplicationCreateRequest.Dto();
        // This assignment needs log and log.common to already be non-null after the Dto
        // constructor, or it throws a NullReferenceException before any request is made.
        param.log.common.frm_id = frm_id;

        // The filled DTO becomes the request's data object, which GenerateBodyParameter places
        // under "data" and which the signature then covers.
        var request = new NativePlatform.ApplicationCreateRequest(param, onSuccess, onError );
        // Checked after the DTO is built, so a null response still discards the prepared frm_id.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.ApplicationCreateRequest, NativePlatform.ApplicationCreateResponse, NativePlatform.ApplicationCreateResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // The connection is already running when the caller receives it.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection ApplicationCheck(
    System.Action<NativePlatform.ApplicationCheckResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.ApplicationCheckRequest(onSuccess, onError );
        // No response object means nothing is sent and null is returned.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.ApplicationCheckRequest, NativePlatform.ApplicationCheckResponse, NativePlatform.ApplicationCheckResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned after Connect so the caller can retry it.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection ApplicationReset(
    System.Action<NativePlatform.ApplicationResetResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.ApplicationResetRequest(onSuccess, onError );
        // Same guard as the other device calls; null tells the caller that no request was made.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.ApplicationResetRequest, NativePlatform.ApplicationResetResponse, NativePlatform.ApplicationResetResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned started; pass it to Retry to send the same request again.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection MigrationCreate(
        System.Action<NativePlatform.MigrationCreateResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.MigrationCreateRequest(onSuccess, onError );
        // Without a response object the migration request is dropped and null is returned.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.MigrationCreateRequest, NativePlatform.MigrationCreateResponse, NativePlatform.MigrationCreateResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Already connected when returned.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection MigrationSetting(
        System.Action<NativePlatform.MigrationSettingResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.MigrationSettingRequest(onSuccess, onError );
        // Null means the request was never sent, so neither callback will fire from this call.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.MigrationSettingRequest, NativePlatform.MigrationSettingResponse, NativePlatform.MigrationSettingResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned after Connect, ready for Retry.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection MigrationLanrorioCreate(
    string lanrorio, System.Action<NativePlatform.MigrationLanrorioCreateResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {

        // The nested initializer "migration = { lanrorio = lanrorio }" sets a field on the
        // migration object the Dto already holds; it doesn't create one, so the Dto constructor
        // must initialize migration or this throws.
        var request = new NativePlatform.MigrationLanrorioCreateRequest(new NativePlatform.MigrationLanrorioCreateRequest.Dto()
        {
            migration =
            {
                lanrorio = lanrorio
            }

        }, onSuccess, onError );

        // Checked after the DTO is built; a null response discards it and nothing is sent.
        if (request.response == null)
        {
            return null;
        }

        // Wraps the request in a connection bound to the manager's settings; it is not sent until
        // Connect on the next step.
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.MigrationLanrorioCreateRequest, NativePlatform.MigrationLanrorioCreateResponse, NativePlatform.MigrationLanrorioCreateResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        return connection;
    }

    // --------------------------------------

    public static INetworkConnection MigrationLanrorioSetting(
    string lanrorio, System.Action<NativePlatform.MigrationLanrorioSettingResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.MigrationLanrorioSettingRequest(new NativePlatform.MigrationLanrorioSettingRequest.Dto()
        {
            migration =
            {
                lanrorio = lanrorio
            }

        }, onSuccess, onError );

        // Same guard as MigrationLanrorioCreate; null is returned and nothing is sent.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.MigrationLanrorioSettingRequest, NativePlatform.MigrationLanrorioSettingResponse, NativePlatform.MigrationLanrorioSettingResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned started so the caller can retry it.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection UserCheck(
    System.Action<NativePlatform.UserCheckResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.UserCheckRequest(onSuccess, onError );
        // A missing response object stops the call and returns null.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.UserCheckRequest, NativePlatform.UserCheckResponse, NativePlatform.UserCheckResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned after Connect, ready for Retry.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection UserGet(
    System.Action<NativePlatform.UserGetResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.UserGetRequest(onSuccess, onError );
        // Nothing is sent when the response is null.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.UserGetRequest, NativePlatform.UserGetResponse, NativePlatform.UserGetResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Already connected when the caller receives it.
        return connection;
    }

    // --------------------------------------

    public static INetworkConnection UserUpdate(
    System.Action<NativePlatform.UserUpdateResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.UserUpdateRequest(onSuccess, onError );
        // Null response object means null is returned and no request is made.
        if (request.response == null)
        {
            return null;
        }

        // ネットワーク通信用クラスを作成
        var connection = MonoBehaviourSingleton<NativePlatformManager>.Instance.Request
            <NativePlatform.UserUpdateRequest, NativePlatform.UserUpdateResponse, NativePlatform.UserUpdateResponse.Dto>(request);

        // リクエストをかけます
        MonoBehaviourSingleton<NativePlatformManager>.Instance.Connect(connection);

        // Returned started; Retry sends the same request again.
        return connection;
    }

    // --------------------------------------

    public static NativePlatform.CanMakePaymentsRequest CanMakePayments(
    System.Action<NativePlatform.CanMakePaymentsResponse.Dto> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.CanMakePaymentsRequest(onSuccess, onError );

        // Only constructed: no connection is created or started here, unlike the device and user
        // calls above.
        return request;
    }

    // --------------------------------------

    public static NativePlatform.ProductsList ProductsList(
    System.Action<NativePlatform.ProductsList> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.ProductsList(onSuccess, onError );

        // Returned as built; this method doesn't check its response object or connect it.
        return request;
    }

    // --------------------------------------

    public static NativePlatform.Purchase Purchase(
        string productId, string description, System.Action<NativePlatform.Purchase> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.Purchase(productId, description, onSuccess, onError );

        // productId and description go straight to the constructor unchecked; nothing is sent from
        // here.
        return request;
    }

    // --------------------------------------

    public static NativePlatform.Recovery Recovery
        (System.Action<NativePlatform.Recovery> onSuccess, System.Action<ErrorDto> onError)
    {
        // リクエストを用意します
        var request = new NativePlatform.Recovery(onSuccess, onError );

        // Only constructed and returned, like the other payment calls.
        return request;
    }
}
