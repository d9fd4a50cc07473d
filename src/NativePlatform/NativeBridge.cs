/*
 * Platform settings extend the network settings with an application id, secret and version; build
 * types run from unset NONE to RELEASE.
 */
using UnityEngine;

namespace NativePlatform {
    public interface INativePlatformSettings : TalsaRa.INetworkSettings {
        string application_id { get; }
        string application_secret { get; }
        string GetVersion();
    }

    public enum NativePlatformBuildType : int {
        NONE = 0,	// 未設定
        LOCAL,		// ローカル
        DEVELOP,	// 開発機
        STAGING,	// Staging
        RELEASE,	// リリース
    }
}
