/*
 * Builds a signed license string and defines the entity type that licenses are validated with.
 * GenerateLicenseBASE64String serializes any object to XML and loads the RSA private key from a
 * password-protected certificate. SignXML then appends an enveloped XML digital signature, and the
 * signed document's UTF-8 bytes are Base64-encoded. actEntity supplies the serialized AppName and
 * an abstract extra-validation hook, which VerifyEntity implements by reporting OK.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;


namespace GrowLight_SW_Multi.License.Verify
{

    public static class ActivationHandler
    {
        public static string GenerateLicenseBASE64String(object lic, byte[] certPrivateKeyData, SecureString certFilePwd)
        {
            XmlDocument signedDataXml = new XmlDocument();

            using (StringWriter sw = new StringWriter())
            {
                // Serializing as typeof(object), with the runtime type passed as an extra type,
                // lets any license class be written; the root element is then anyType with an
                // xsi:type attribute naming that runtime type.
                XmlSerializer xs = new XmlSerializer(typeof(object), new Type[] { lic.GetType() });
                xs.Serialize(sw, lic);
                signedDataXml.LoadXml(sw.ToString());
            }

            X509Certificate2 cert = new X509Certificate2(certPrivateKeyData, certFilePwd);
            RSACryptoServiceProvider rsaPrivateKey = (RSACryptoServiceProvider)cert.PrivateKey;

            SignXML(signedDataXml, rsaPrivateKey);

            string result = Convert.ToBase64String(Encoding.UTF8.GetBytes(signedDataXml.OuterXml));
            return result;
        }

        private static void SignXML(XmlDocument xmlDoc, RSA Key)
        {

            // Check arguments.
            if (xmlDoc == null)
                throw new ArgumentException("xmlDoc");
            if (Key == null)
                throw new ArgumentException("Key");

            // Create a SignedXml object.
            SignedXml signedXml = new SignedXml(xmlDoc) { SigningKey = Key };

            // Create a reference to be signed.
            Reference reference = new Reference();
            // An empty Uri references the whole document, and the enveloped transform added next
            // excludes the Signature element itself from the digest, so appending that element
            // afterwards keeps the signature verifiable.
            reference.Uri = "";

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env =
                    new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(env);

            // Add the public key information to the SignedXml object.
            KeyInfo keyInfo = new KeyInfo();
            // Embedding the RSA public key in KeyInfo lets a verifier check the signature from the
            // document alone, without the certificate.
            keyInfo.AddClause(new RSAKeyValue(Key));
            signedXml.KeyInfo = keyInfo;

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save
            // it to an XmlElement object.
            XmlElement xmlDigitalSignature = signedXml.GetXml();
            // Append the element to the XML document.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
        }
    }


    public abstract class actEntity
    {
        [System.ComponentModel.Browsable(false)]
        [System.Xml.Serialization.XmlElement("AppName")]
        public string AppName { get; set; } = "light";

        public abstract LicenseCoreLibrary_Activation.LicenseStatus DoExtraValidation(out string validationMsg);
    }

    public class VerifyEntity : actEntity
    {
        public VerifyEntity() { }

        /// <summary>
        /// Returns OK with an empty message without inspecting any field, so this extra validation
        /// never rejects a license.
        /// </summary>
        public override LicenseCoreLibrary_Activation.LicenseStatus DoExtraValidation(out string validationMsg)
        {
            LicenseCoreLibrary_Activation.LicenseStatus status = LicenseCoreLibrary_Activation.LicenseStatus.OK;
            validationMsg = string.Empty;
            return status;
        }
    }



}
