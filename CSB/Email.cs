/*
 * Sends mail through an SmtpClient configured entirely from the executable's .config. enviaEmail
 * sends to the configured sender address, and enviarEmailAlerta sends an alert with an XML
 * attachment to the given recipients. Both go through Enviar, which asks Remetente for the sender.
 * Remetente throws when smtp@from is missing, so no message is built or sent without it.
 * preparaMensagemEmail builds the plain or HTML body text.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;
using System.Text;

namespace CSB
{
    /// <summary>
    /// Envio de e-mail pelo SMTP configurado em system.net/mailSettings do .config do executável
    /// (servidor, porta, credenciais e o remetente smtp@from).
    /// </summary>
    public class Email
    {
        /// <summary>Aviso do serviço: vai para a própria caixa configurada em mailSettings/smtp@from.</summary>
        public void enviaEmail(string assunto, string mensagem, bool html)
        {
            Enviar(Remetente(), assunto, mensagem, html, null, null);
        }

        public string preparaMensagemEmail(bool html, string tipo, string texto)
        {
            // Local time. The "/" in the pattern is replaced by the current culture's date
            // separator.
            string quando = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            if (!html)
                return tipo + " - " + quando + Environment.NewLine + texto;
            // Text is HTML-encoded before the newlines are replaced, otherwise the inserted <br/>
            // tags would be escaped as well.
            return "<html><body><h3>" + WebUtility.HtmlEncode(tipo) + "</h3><p>" + quando + "</p><p>" +
                   WebUtility.HtmlEncode(texto ?? "").Replace("\r\n", "<br/>").Replace("\n", "<br/>") + "</p></body></html>";
        }

        /// <summary>Envia o XML do alerta como anexo (nomeAlerta.xml) aos destinatários do alerta.</summary>
        public void enviarEmailAlerta(string para, string nomeAlerta, string xml, bool html)
        {
            string corpo = preparaMensagemEmail(html, "Alerta", "Alerta " + nomeAlerta + ": resultado no arquivo XML anexo.");
            Enviar(para, "Alerta: " + nomeAlerta, corpo, html, nomeAlerta + ".xml", xml);
        }

        private static string Remetente()
        {
            // GetSection returns null when the section is absent from the .config.
            SmtpSection smtp = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            if (smtp == null || string.IsNullOrWhiteSpace(smtp.From))
                throw new InvalidOperationException("E-mail não configurado: falta system.net/mailSettings/smtp@from no arquivo .config.");
            return smtp.From;
        }

        private static void Enviar(string para, string assunto, string corpo, bool html, string nomeAnexo, string anexo)
        {
            using (MailMessage msg = new MailMessage())
            using (SmtpClient cliente = new SmtpClient())
            {
                msg.From = new MailAddress(Remetente());
                // MailAddressCollection.Add accepts comma-separated lists, so "a@x;b@y" is
                // rewritten to "a@x,b@y".
                msg.To.Add(para.Replace(';', ','));
                msg.Subject = assunto;
                msg.Body = corpo;
                msg.IsBodyHtml = html;
                msg.BodyEncoding = Encoding.UTF8;
                msg.SubjectEncoding = Encoding.UTF8;
                if (anexo != null)
                    msg.Attachments.Add(new Attachment(new MemoryStream(Encoding.UTF8.GetBytes(anexo)), nomeAnexo, "text/xml"));
                // Synchronous send; SMTP failures propagate to the caller as exceptions.
                cliente.Send(msg);
            }
        }
    }
}
