/*
 * Static helpers that convert values between this library's own types and what the PrestaSharp
 * client and PrestaShop expect. They make URL slugs from text, wrap a value into per-language
 * lists, format and parse date strings, and map 0/1 flags, condition names and price display types
 * in both directions. They also check the API settings, turn connection exceptions into short
 * messages, rewrite line breaks as HTML, find a PrestaSharp factory type from an entity type,
 * convert and compare bitmaps, and build random passwords. The class has no fields, so no call
 * depends on an earlier one.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.IO;
using Bukimedia.PrestaSharp;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;
using System.Drawing;

namespace UpApiPrestashop
{
    public class UpApiHelpers
    {
        #region RemoveAccent
        /// <summary>
        /// Encodes the text with the named code page and decodes the bytes as ASCII; ASCII decoding
        /// turns every byte above 127 into '?', which Slugfy's character filter then drops.
        /// </summary>
        private static string RemoveAccent(string value)
        {
            Encoding srcEncodingFormat = Encoding.GetEncoding("Cyrillic");
            byte[] tempBytes = srcEncodingFormat.GetBytes(value);
            return Encoding.ASCII.GetString(tempBytes);
        }
        #endregion

        #region LinkRewrite
        /// <summary>
        /// This method simulates PrestaShop link rewrite function, creating valid strings to be used in URLs.
        /// </summary>
        /// <param name="Phrase"></param>
        /// <returns></returns>
        public static string Slugfy(string Phrase)
        {
            // Worked example, for plain ASCII input: "  Camisa  Azul 2 " lowercases to "  camisa
            // azul 2 ", keeps letters, digits, spaces and hyphens, collapses and trims to "camisa
            // azul 2", stays under the 45-character cut, and ends as "camisa-azul-2".
            string newPhrase = RemoveAccent(Phrase).ToLower();

            // invalid chars
            newPhrase = Regex.Replace(newPhrase, @"[^a-z0-9\s-]", "");
            // convert multiple spaces into one space
            newPhrase = Regex.Replace(newPhrase, @"\s+", " ").Trim();
            // cut and trim it
            newPhrase = newPhrase.Substring(0, newPhrase.Length <= 45 ? newPhrase.Length : 45).Trim();
            // hyphens
            newPhrase = Regex.Replace(newPhrase, @"\s", "-");

            // The result is at most 45 characters long; the cut text is trimmed before spaces
            // become hyphens, so a cut that ends on a space leaves no trailing hyphen.
            return newPhrase;
        }
        #endregion

        #region Translate
        /// <summary>
        /// Gives every language id from 1 up to IdLanguage the same text, so the value reads the
        /// same in each language slot.
        /// </summary>
        public static List<language> Translate(string Value, long IdLanguage = 1)
        {
            List<language> Translation = new List<language>();
            // IdLanguage 3 gives entries for ids 1, 2 and 3; zero or a negative value gives an
            // empty list.
            for (int Loop = 1; Loop <= IdLanguage; Loop++)
            {
                Translation.Add(new language(Loop, Value));
            }
            return Translation;
        }

        public static string Translate(List<language> Value, long IdLanguage = 1)
        {
            // Reads only the first entry of the list; an empty list throws
            // ArgumentOutOfRangeException.
            return Value[0].Value;
        }
        #endregion

        #region DateTime
        public static string ConvertDateTime(DateTime Value, string FormatString = "yyyy-MM-dd HH:mm:ss")
        {
            // The default format writes, for example, "2001-02-03 04:05:06".
            return Value.ToString(FormatString);
        }

        public static DateTime ConvertDateTime(string Value, string FormatString = "yyyy-MM-dd HH:mm:ss")
        {
            // The text must match the format exactly under the invariant culture; otherwise
            // ParseExact throws FormatException.
            return DateTime.ParseExact(Value, FormatString, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Switch
        public static bool ConvertBool(int Value)
        {
            // Only 1 maps to true; 0, 2 or -1 all give false.
            return Value == 1 ? true : false;
        }

        public static int ConvertBool(bool Value)
        {
            return Value == true ? 1 : 0;
        }
        #endregion

        #region Prestashop
        public static string ConvertCondition(UpProduto.CondicaoProduto Condicao)
        {
            string RetCondicao = "";
            // A condition not listed below leaves the result as an empty string.
            switch (Condicao)
            {
                case UpProduto.CondicaoProduto.Novo:
                    RetCondicao = "new";
                    break;
                case UpProduto.CondicaoProduto.Usado:
                    RetCondicao = "used";
                    break;
                case UpProduto.CondicaoProduto.Recondicionado:
                    RetCondicao = "refurbished";
                    break;
            }

            return RetCondicao;
        }

        public static UpProduto.CondicaoProduto ConvertCondition(string Condicao)
        {
            // Matching is case-sensitive, and any string other than the three below, such as "New"
            // or "", falls back to Novo.
            UpProduto.CondicaoProduto RetCondicao = UpProduto.CondicaoProduto.Novo;
            switch (Condicao)
            {
                case "new":
                    RetCondicao = UpProduto.CondicaoProduto.Novo;
                    break;
                case "used":
                    RetCondicao = UpProduto.CondicaoProduto.Usado;
                    break;
                case "refurbished":
                    RetCondicao = UpProduto.CondicaoProduto.Recondicionado;
                    break;
            }

            return RetCondicao;
        }

        public static UpGrupo.TipoExibicaoPrecos ConvertPriceType(int PriceType)
        {
            // A plain cast with no range check, so an int with no named enum member still gives an
            // enum value.
            return (UpGrupo.TipoExibicaoPrecos)PriceType;
        }

        public static int ConvertPriceType(UpGrupo.TipoExibicaoPrecos PriceType)
        {
            return (int)PriceType;
        }

        #endregion

        #region ValidateApi
        /// <summary>
        /// Read-only result pair set once by the constructor; default(Retorno) has Success false
        /// and Message null.
        /// </summary>
        public struct Retorno
        {
            private bool _Success;
            public bool Success
            {
                get
                {
                    return _Success;
                }
            }
            private string _Message;
            public string Message
            {
                get
                {
                    return _Message;
                }
            }

            public Retorno(bool Success, string Message)
            {
                _Success = Success;
                _Message = Message;
            }
        }

        public static Retorno ValidateApiParams(string ApiUrl, string ApiToken)
        {
            string Message = "";
            // Only the empty string counts as missing; a null URL or token is not equal to "" and
            // passes this check.
            bool Success = ApiUrl != "" && ApiToken != "";
            // Switch para ajustar mensagem específica
            if (!Success)
            {
                // When Success is false, exactly one of the three conditions below holds, so
                // exactly one message is set.
                if (ApiUrl == "" && ApiToken == "")
                {
                    Message = "A URL e o Token da API não foram informados";
                }
                if (ApiUrl == "" && ApiToken != "")
                {
                    Message = "A URL da API não foi informados";
                }
                if (ApiUrl != "" && ApiToken == "")
                {
                    Message = "O Token da API não foi informado";
                }
            }
            return new Retorno(Success, Message);
        }

        public static string GetApiConnectionErrorMessage(Exception e)
        {
            // Looks in the exception text for any of the three PrestaShop error codes written as
            // CDATA code elements; every other exception, whatever its cause, is reported as an
            // invalid URL.
            string Msg = e.Message;
            // Url e Token inválidos
            if (Msg.Contains("<code><![CDATA[18]]></code>") || Msg.Contains("<code><![CDATA[20]]></code>") || Msg.Contains("<code><![CDATA[21]]></code>"))
            {
                Msg = "Token inválido";
            }
            // Url inválida
            else
            {
                Msg = "URL inválida";
            }
            return Msg;
        }
        #endregion

        #region LineBrakes
        public static string ConvertLineBreakToHtml(string Text)
        {
            // "\r\n" is replaced first so a Windows line break becomes one <br>; the order "\n"
            // then "\r" would turn it into two. Example: "a\r\nb\nc" becomes "a<br>b<br>c".
            string RetText = Text.Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\r", "<br>");
            return RetText;
        }

        public static string ConvertLineBreakToText(string Text)
        {
            // Only these four exact spellings are converted; variants such as "<Br>" or "<br/>"
            // stay as they are. A round trip through both methods turns lone "\n" breaks into
            // "\r\n".
            string RetText = Text.Replace("<br>", "\r\n").Replace("<BR>", "\r\n").Replace("<br />", "\r\n").Replace("<BR />", "\r\n");
            return RetText;
        }
        #endregion

        #region Factory

        /// <summary>
        /// Método que retorna a classe de Factory correspondente a classe de Entity informada. Funciona através de getType para buscar a classe pelo nome e depois analisando os assemblies carregados no domínio atual.
        /// </summary>
        /// <param name="EntityType"></param>
        /// <returns></returns>
        public static Type GetFactoryClass(Type EntityType)
        {
            string FactoryName = GetFactoryClassName(EntityType);
            // Type.GetType with a name that has no assembly part searches only the calling
            // assembly and the core library, so the loaded assemblies are scanned next.
            Type FactoryType = Type.GetType(FactoryName);

            // Procura Assemblies até encontrar o Type Informado.
            if (FactoryType == null)
            {
                foreach (Assembly _Assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    FactoryType = _Assembly.GetType(FactoryName);
                    if (FactoryType != null)
                        break;
                }
            }

            // Null when no loaded assembly holds a type with that full name.
            return FactoryType;
        }

        private static string GetFactoryClassName(Type EntityType)
        {
            // Example: an entity type named "order_detail" gives
            // "Bukimedia.PrestaSharp.Factories.OrderDetailFactory", and "product" gives
            // "...ProductFactory".
            string EntityName = EntityType.Name;
            EntityName = EntityName.ToLower();
            string[] EntityNameComps = EntityName.Split(new char[] { '_' });
            EntityName = "";

            foreach (string EntityNameSplit in EntityNameComps)
            {
                // Capitalises the first letter of each underscore-separated part and lowercases
                // the rest; an empty part, as from "a__b" or a leading underscore, makes First()
                // throw InvalidOperationException.
                EntityName = EntityName + EntityNameSplit.First().ToString().ToUpper() + EntityNameSplit.Substring(1);
            }

            return "Bukimedia.PrestaSharp.Factories." + EntityName + "Factory";
        }
        #endregion

        #region Images
        public static Bitmap ByteToImage(byte[] Data)
        {
            // The stream is not disposed here, because a Bitmap built from a stream needs that
            // stream open for as long as the Bitmap is used.
            MemoryStream ms = new MemoryStream(Data);
            Bitmap Imagem = new Bitmap(ms);
            return Imagem;
        }

        public static byte[] ImageToByte(Bitmap Imagem)
        {
            // A null bitmap gives null instead of throwing.
            byte[] Data = null;
            if (Imagem != null)
            {
                ImageConverter converter = new ImageConverter();
                Data = (byte[])converter.ConvertTo(Imagem, typeof(byte[]));
            }
            return Data;
        }

        public static bool CompareImages(Bitmap Image1, Bitmap Image2)
        {
            // Two nulls are equal and one null is not. Different sizes return false without
            // encoding or hashing.
            if (Image1 == null || Image2 == null) return Image1 == Image2;
            // Images of different sizes are unequal at once; only same-size images are encoded and
            // hashed.
            bool areIdentical = Image1.Size == Image2.Size;

            if (areIdentical)
            {
                ImageConverter converter = new ImageConverter();
                byte[] byteImage1 = new byte[1];
                // The one-byte array only supplies the byte[] type for ConvertTo and is replaced
                // by the converted bytes.
                byteImage1 = (byte[])converter.ConvertTo(Image1, byteImage1.GetType());
                byte[] byteImage2 = new byte[1];
                byteImage2 = (byte[])converter.ConvertTo(Image2, byteImage2.GetType());

                // Compares SHA-256 hashes of the two encoded byte arrays, so the result follows
                // the encoded data, not a pixel-by-pixel comparison.
                SHA256Managed sha = new SHA256Managed();
                byte[] checksumImage1 = sha.ComputeHash(byteImage1);
                byte[] checksumImage2 = sha.ComputeHash(byteImage2);

                // Both hashes are 32 bytes; the loop stops at the first differing byte and leaves
                // areIdentical false.
                for (int i = 0; i < checksumImage1.Length && i < checksumImage2.Length && areIdentical; i++)
                {
                    areIdentical = checksumImage1[i] == checksumImage2[i];
                    if (!areIdentical)
                        break;
                }
            }
            return areIdentical;
        }
        #endregion

        #region Senha
        private static int NextRandom(RandomNumberGenerator Rng, int MinValue, int MaxValue)
        {
            byte[] Buffer = new byte[4];
            Rng.GetBytes(Buffer);
            uint Value = BitConverter.ToUInt32(Buffer, 0);
            // Returns a value from MinValue up to MaxValue - 1; for example (5, 20) gives 5 to 19.
            // MaxValue equal to MinValue divides by zero.
            return MinValue + (int)(Value % (uint)(MaxValue - MinValue));
        }

        public static string GeraSenhaRandomica()
        {
            using (RandomNumberGenerator rdm = RandomNumberGenerator.Create())
            {
                StringBuilder pwdBuilder = new StringBuilder();

                pwdBuilder.Append("abcdefghijklmnopqrstuvwxyz");
                pwdBuilder.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZ");
                pwdBuilder.Append("0123456789");
                // The escaped backslash is one character, so the pool holds 26 + 26 + 10 + 8 = 70
                // characters.
                pwdBuilder.Append("!#$%&*@\\");

                // gets all valid chars
                string allChars = pwdBuilder.ToString();
                // The length comes from the same generator and is 5 to 19 characters, since
                // NextRandom excludes its upper bound.
                int passwdSize = NextRandom(rdm, 5, 20);
                char[] passwd = new char[passwdSize];
                // select passwdSize random characters
                for (int i = 0; i < passwdSize; i++)
                    passwd[i] = pwdBuilder[NextRandom(rdm, 0, allChars.Length)];

                // bulids the Random Password
                return string.Join<char>(null, passwd);
            }
        }
        #endregion

    }
}
