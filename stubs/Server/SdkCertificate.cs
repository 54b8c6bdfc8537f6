// Stand-in for the SDK's backend: the HTTPS certificate it answers with, made at start, self-signed,
// for 127.0.0.1 and localhost. The SDK's scheme is fixed to https; its transport waives the check
// for loopback hosts only.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Makes the backend's certificate.
/// </summary>
public static class SdkCertificate
{
	/// <summary>
	/// A new self-signed certificate with its private key, valid from a day ago for a year.
	/// </summary>
	public static X509Certificate2 Create()
	{
		using RSA aKey = RSA.Create(2048);
		var aRequest = new CertificateRequest("CN=localhost", aKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
		var aNames = new SubjectAlternativeNameBuilder();
		aNames.AddIpAddress(IPAddress.Loopback);
		aNames.AddDnsName("localhost");
		aRequest.CertificateExtensions.Add(aNames.Build());
		aRequest.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
		using X509Certificate2 aCertificate = aRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
		// Kestrel wants a key it can use from a stored certificate: go through PKCS#12 once.
		return X509CertificateLoader.LoadPkcs12(aCertificate.Export(X509ContentType.Pfx), null);
	}
}
