// Stands in for the host's links of a topic: hyperlinks (addresses, relative ones against the map's hyperlink
// base), attachments (files embedded in the map when it is opened) and the link manager, whose events come
// before the host opens one; a link no add-in takes over is opened outside, which MapHost prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostLinkManager : LinkManager
    {
        public event ILinkManagerEvents_BeforeHyperlinkOpenedEventHandler BeforeHyperlinkOpened;
        public event ILinkManagerEvents_BeforeUrlOpenedEventHandler BeforeUrlOpened;
        public event ILinkManagerEvents_BeforeAttachmentOpenedEventHandler BeforeAttachmentOpened;

        public bool RaiseBeforeHyperlinkOpened(HostTopic topic, HostHyperlink link)
        {
            bool cancel = false;
            BeforeHyperlinkOpened?.Invoke(topic.HostDocument, topic, link, ref cancel);
            return cancel;
        }

        public bool RaiseBeforeUrlOpened(string url)
        {
            bool cancel = false;
            BeforeUrlOpened?.Invoke(url, ref cancel);
            return cancel;
        }

        public bool RaiseBeforeAttachmentOpened(HostTopic topic, HostAttachment attachment)
        {
            bool cancel = false;
            BeforeAttachmentOpened?.Invoke(topic.HostDocument, topic, attachment, ref cancel);
            return cancel;
        }
    }

    public class HostHyperlink : Hyperlink
    {
        private readonly HostTopic _topic;
        public HostHyperlink(HostTopic topic, string address)
        {
            _topic = topic;
            int hash = address.IndexOf('#');
            Address = hash < 0 ? address : address.Substring(0, hash);
            Bookmark = hash < 0 ? "" : address.Substring(hash + 1);
        }

        public string Address { get; private set; }
        public string Bookmark { get; }
        /// <summary>A link with a scheme (http://, file://) or a rooted path is absolute.
        /// Setting it true makes a relative link absolute against the map's folder.</summary>
        public bool Absolute
        {
            get { return Address.Contains("://") || Address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(Address); }
            set { if (value && !Absolute) Address = Path.GetFullPath(Path.Combine(_topic.HostDocument.Path, Address)); }
        }
        public string Line => Bookmark.Length == 0 ? Address : Address + "#" + Bookmark;

        public void Open(bool pFireEvents)
        {
            HostApplication application = _topic.HostDocument.Application;
            if (pFireEvents && application.HostLinkManager.RaiseBeforeHyperlinkOpened(_topic, this)) return;
            Console.WriteLine("hyperlink '{0}' opened outside the host", Line);
        }
    }

    public class HostHyperlinks : Hyperlinks
    {
        private readonly HostTopic _topic;
        public HostHyperlinks(HostTopic topic) { _topic = topic; }
        public int Count => _topic.HostHyperlinkItems.Count;
        public Hyperlink this[int index] => _topic.HostHyperlinkItems[index - 1];
        public IEnumerator GetEnumerator() => _topic.HostHyperlinkItems.ToArray().GetEnumerator();
        public Hyperlink AddHyperlink(string pAddress)
        {
            var link = new HostHyperlink(_topic, pAddress);
            _topic.HostHyperlinkItems.Add(link);
            return link;
        }
        public void Remove(int index) => _topic.HostHyperlinkItems.RemoveAt(index - 1);
    }

    /// <summary>A file embedded in the map: its content is taken in when the map is opened.</summary>
    public class HostAttachment : Attachment
    {
        private readonly HostTopic _topic;
        private readonly byte[] _content;
        public HostAttachment(HostTopic topic, string sourcePath)
        {
            _topic = topic;
            SourcePath = sourcePath;
            FileName = Path.GetFileName(sourcePath);
            _content = File.ReadAllBytes(sourcePath);
        }

        public string SourcePath { get; }
        public string FileName { get; }
        public string Guid { get; } = System.Guid.NewGuid().ToString("B");

        public string Download()
        {
            string folder = Path.Combine(_topic.HostDocument.Application.GetPath(MmDirectory.mmDirectoryLocal), "Temp", "Attachments", Guid);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, FileName);
            File.WriteAllBytes(path, _content);
            return path;
        }

        public void OpenAttachment(bool pFireEvents)
        {
            HostApplication application = _topic.HostDocument.Application;
            if (pFireEvents && application.HostLinkManager.RaiseBeforeAttachmentOpened(_topic, this)) return;
            Console.WriteLine("attachment '{0}' opened outside the host ({1})", FileName, Download());
        }
    }

    public class HostAttachments : Attachments
    {
        private readonly List<HostAttachment> _items;
        public HostAttachments(List<HostAttachment> items) { _items = items; }
        public int Count => _items.Count;
        public Attachment this[int index] => _items[index - 1];
        public IEnumerator GetEnumerator() => _items.ToArray().GetEnumerator();
    }
}
