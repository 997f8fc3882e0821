// The host's part: IdentityServer with a signing certificate, resources and a user, then WS-Federation.
using IdentityModel;
using IdentityServer4.Models;
using IdentityServer4.Test;
using IdentityServer4.WsFederation.Generators;
using IdentityServer4.WsFederation.Validation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Protocols.WsFederation;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

// The key is disposed when the program ends, and the certificate created from it uses this same
// key to sign tokens.
using var rsa = RSA.Create(2048);
var certificate = new CertificateRequest("CN=example", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
    .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));

// Logging is registered because IdentityServer's services depend on ILogger.
var services = new ServiceCollection();
services.AddLogging();
// The certificate supplies the keys the WS-Federation key service reads, and the identity
// resources decide whose claims can go into a token. Alice's subject id "1" matches the sub claim
// of the signed-in user below, so her name and email become the profile data.
services.AddIdentityServer()
    .AddSigningCredential(certificate)
    .AddInMemoryIdentityResources(new IdentityResource[] { new IdentityResources.OpenId(), new IdentityResources.Profile(), new IdentityResources.Email() })
    .AddTestUsers(new List<TestUser>
    {
        new TestUser { SubjectId = "1", Username = "alice", Claims = { new Claim(JwtClaimTypes.Name, "Alice Smith"), new Claim(JwtClaimTypes.Email, "alice@example.com") } }
    })
    .AddWsFederation();
var provider = services.BuildServiceProvider();

// Per the tests, the token endpoint is the base URL plus "/wsfed", and the key info carries the
// certificate.
var metadata = await provider.GetRequiredService<IWsFederationMetadataGenerator>().GenerateMetadata("https://localhost:5001", "urn:example:idp");
var xml = new StringBuilder();
// The writer must be disposed, which flushes it, before the builder is printed, or the output can
// come out partial.
using (var writer = XmlWriter.Create(xml))
{
    new WsFederationMetadataSerializer().WriteMetadata(writer, metadata);
}
Console.WriteLine(xml);
Console.WriteLine();

// What a host's WS-Federation endpoint hands in once it has validated the request and signed the user in.
var request = new ValidatedWsFederationMessage
{
    Request = new WsFederationMessage { Wa = "wsignin1.0", Wtrealm = "urn:example:rp", Wctx = "state-1" },
    Client = new Client { ClientId = "urn:example:rp", AllowedScopes = { "openid", "profile", "email" } },
    Subject = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(JwtClaimTypes.Subject, "1") }, "pwd")),
    ReplyUrl = "https://localhost:5002/signin-wsfed"
};
// With no RelyingParty set, the option defaults apply: SAML 1.1 and RSA-SHA256. Email is an
// allowed scope here, so Alice's email is mapped along with her name.
var response = await provider.GetRequiredService<IWsFederationSignInResponseGenerator>().CreatePostResponseAsync(request, "urn:example:idp");
Console.WriteLine(response.FormPostHtml);
