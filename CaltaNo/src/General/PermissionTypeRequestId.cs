/*
 * Pairs an Android permission name with the request code used when asking for it and the SDK
 * version range in which that permission must be requested.
 */
using System;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace CaltaNo.General
{
    internal class PermissionTypeRequestId
    {
        internal PermissionTypeRequestId(string type, int requestId, int minSdkVersion, int? maxSdkVersion = default)
        {
            Type = type;
            RequestId = requestId;
            MinSdkVersion = minSdkVersion;
            MaxSdkVersion = maxSdkVersion;
        }

        internal string Type { get; }
        internal int RequestId { get; }
        internal int MinSdkVersion { get; }
        internal int? MaxSdkVersion { get; }

        /// <summary>
        /// Returns true when the SDK is at least `MinSdkVersion` and, if `MaxSdkVersion` is set, at
        /// most that value; with min 23 and max 28, SDK 26 gives true and 30 gives false, while
        /// with no max any SDK from 23 up gives true.
        /// </summary>
        internal bool IsRequired(int currentSdkVersion)
        {
            if (MaxSdkVersion is not null &&
                currentSdkVersion >= MinSdkVersion &&
                currentSdkVersion <= MaxSdkVersion)
                return true;

            if (MaxSdkVersion is null &&
                currentSdkVersion >= MinSdkVersion)
                return true;

            return false;
        }
    }
}
