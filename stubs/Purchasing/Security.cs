// Stand-in for Unity IAP's receipt validation (no key here): the tangles hold no key, so CrossPlatformValidator refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security;

public class IAPSecurityException : Exception
{
    public IAPSecurityException()
    {
    }

    public IAPSecurityException(string message) : base(message)
    {
    }
}

public interface IPurchaseReceipt
{
    string transactionID { get; }
    string productID { get; }
    DateTime purchaseDate { get; }
}

public class GooglePlayTangle
{
    public static byte[] Data()
    {
        return new byte[0];
    }
}

public class AppleTangle
{
    public static byte[] Data()
    {
        return new byte[0];
    }
}

public class CrossPlatformValidator
{
    private readonly byte[] googlePublicKey;
    private readonly byte[] appleRootCert;
    private readonly string appBundleId;

    public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
    {
        this.googlePublicKey = googlePublicKey ?? new byte[0];
        this.appleRootCert = appleRootCert ?? new byte[0];
        this.appBundleId = appBundleId;
    }

    // Never succeeds: there is no key to check a receipt against.
    public IPurchaseReceipt[] Validate(string unityIAPReceipt)
    {
        throw new IAPSecurityException("receipt refused: no validation key (google " + googlePublicKey.Length +
                                       " bytes, apple " + appleRootCert.Length + " bytes)");
    }
}
