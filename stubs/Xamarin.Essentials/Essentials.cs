// Stand-in for the device calls of Xamarin.Essentials (Connectivity, NetworkAccess, PhoneDialer,
// FeatureNotSupportedException, Permissions); the NuGet package's netstandard build throws for every device call.
// Connectivity.NetworkAccess is Internet; PhoneDialer.Open prints "dial <number>".
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; } = NetworkAccess.Internet;
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Console.Out.WriteLine("dial " + number);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    // Named only by `using static Xamarin.Essentials.Permissions;`.
    public static class Permissions
    {
    }
}
