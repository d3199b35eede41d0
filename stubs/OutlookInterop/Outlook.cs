// Stand-in for Microsoft Outlook's COM interop assembly (Microsoft.Office.Interop.Outlook).
// Outlook is a host program that is not present here, so creating the application fails as the
// real interop does when Outlook is not installed: new ApplicationClass() throws COMException
// "Class not registered" (REGDB_E_CLASSNOTREG), which callers already handle. The mail item
// types exist only so that the calling code compiles; only the members this project calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }

    public enum OlAttachmentType { olByValue = 1 }

    public interface Application
    {
        object CreateItem(OlItemType ItemType);
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            throw new COMException("Retrieving the COM class factory for Outlook failed: Class not registered (Exception from HRESULT: 0x80040154 (REGDB_E_CLASSNOTREG)).", unchecked((int)0x80040154));
        }

        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem();
        }
    }

    public class MailItem
    {
        public string Subject { get; set; }
        public Attachments Attachments { get; private set; }

        public MailItem() { Attachments = new Attachments(); }

        public void Display(object Modal)
        {
            throw new COMException("Outlook is not available.");
        }
    }

    public class Attachments
    {
        readonly List<string> files = new List<string>();

        public object Add(object Source, object Type, object Position, object DisplayName)
        {
            files.Add((string)Source);
            return Source;
        }
    }
}
