// Stand-in for SAP Business One's DI API (the SAPbobsCOM COM interop), written from the calls in
// Integrador_SAPB1 (014) only; it is not SAP's code and talks to no server. Its licence server always
// refuses: Company.Connect() returns -8006 (this stand-in's licence refusal code) and the last error
// says so; nothing makes it accept. Everything else acts as on a company that is not connected:
// Recordset.DoQuery throws a COMException, Documents.Add/Close return -1 with a "not connected" last
// error. GetBusinessObject and Field.Value are 'dynamic', as the embedded COM interop types make them,
// so callers assign them without casts (callers need a Microsoft.CSharp reference).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    public enum BoObjectTypes { oOrders = 17, BoRecordset = 300 }
    public enum BoYesNoEnum { tNO = 0 }
    public enum BoSuppLangs { }          // callers cast their configured number; no member is named
    public enum BoDataServerTypes { }    // likewise

    public class Company
    {
        const int LicenceRefused = -8006, NotConnected = -1;
        int lastError;
        string lastErrorText = "";

        public string Server { get; set; }
        public BoSuppLangs language { get; set; }
        public BoDataServerTypes DbServerType { get; set; }
        public bool UseTrusted { get; set; }
        public string DbUserName { get; set; }
        public string DbPassword { get; set; }
        public string CompanyDB { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string LicenseServer { get; set; }

        public int Connect() =>
            SetError(LicenceRefused, "The licence server " + (string.IsNullOrEmpty(LicenseServer) ? "(none given)" : LicenseServer) +
                " refused the licence for user " + UserName + " on company " + CompanyDB + " (SAPbobsCOM stand-in: no licence can be granted).");

        public void Disconnect() { }

        public string GetLastErrorDescription() => lastErrorText;

        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = lastError;
            errMsg = lastErrorText;
        }

        public dynamic GetBusinessObject(BoObjectTypes objectType)
        {
            switch (objectType)
            {
                case BoObjectTypes.BoRecordset: return new RecordsetImpl();
                case BoObjectTypes.oOrders: return new DocumentsImpl(this);
                default: throw new COMException("Business object type " + objectType + " is not supported.");
            }
        }

        internal int SetError(int code, string text)
        {
            lastError = code;
            lastErrorText = text;
            return code;
        }

        internal int NotConnectedError() => SetError(NotConnected, "Not connected to a company.");
    }

    public interface Field { dynamic Value { get; set; } }
    public interface Fields { Field Item(object Index); }

    public interface Recordset
    {
        void DoQuery(string QueryStr);
        int RecordCount { get; }
        bool EoF { get; }
        void MoveNext();
        Fields Fields { get; }
    }

    public interface Document_Lines
    {
        string ItemCode { get; set; }
        double Quantity { get; set; }
        double Price { get; set; }
        void Add();
    }

    public interface Documents
    {
        string CardCode { get; set; }
        DateTime DocDate { get; set; }
        DateTime DocDueDate { get; set; }
        int SalesPersonCode { get; set; }
        int GroupNumber { get; set; }
        string Comments { get; set; }
        BoYesNoEnum HandWritten { get; set; }
        Document_Lines Lines { get; }
        int Add();
        int Close();
    }

    class RecordsetImpl : Recordset, Fields
    {
        public void DoQuery(string QueryStr) => throw new COMException("Not connected to a company; the query was not run.");
        public int RecordCount => 0;
        public bool EoF => true;
        public void MoveNext() { }
        public Fields Fields => this;
        public Field Item(object Index) => throw new COMException("The recordset has no current record (field " + Index + ").");
    }

    class DocumentsImpl : Documents, Document_Lines
    {
        readonly Company company;
        readonly List<(string, double, double)> lines = new List<(string, double, double)>();

        internal DocumentsImpl(Company company) { this.company = company; }

        public string CardCode { get; set; }
        public DateTime DocDate { get; set; }
        public DateTime DocDueDate { get; set; }
        public int SalesPersonCode { get; set; }
        public int GroupNumber { get; set; }
        public string Comments { get; set; }
        public BoYesNoEnum HandWritten { get; set; }
        public Document_Lines Lines => this;
        public string ItemCode { get; set; }
        public double Quantity { get; set; }
        public double Price { get; set; }

        void Document_Lines.Add()
        {
            lines.Add((ItemCode, Quantity, Price));
            ItemCode = null;
            Quantity = Price = 0;
        }

        public int Add() => company.NotConnectedError();
        public int Close() => company.NotConnectedError();
    }
}
