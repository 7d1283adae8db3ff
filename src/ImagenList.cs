/*
 * Turns the XML answer of an image search into a list of image entries, and defines data-contract
 * types for images and playlist items so they can be serialized. LoadFrom reads every child of the
 * Results elements in the multimedia namespace and maps four child elements of each child to an
 * ImageItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace Ixberia
{
    public class ImageCollection : List<ImageItem>
    {
        public ImageCollection()
        {
        }

        public ImageCollection(IEnumerable<ImageItem> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Every element lookup below is qualified with this namespace, so elements outside it are
        /// not found.
        /// </summary>
        private const string IMAGE_NS = "http://schemas.microsoft.com/LiveSearch/2008/04/XML/multimedia";

        /// <summary>
        /// Parses the search service's XML answer. Returns null, not an empty list, when no Results
        /// element has children.
        /// </summary>
        public static ImageCollection LoadFrom(string xml)
        {
            XDocument xImageResponse = XDocument.Parse(xml);
            // Takes the direct child nodes of every Results element anywhere in the document; the
            // query is lazy, so both Count and the constructor run it again.
            System.Collections.Generic.IEnumerable<XNode> imageResults = from imageResult in xImageResponse.Descendants(XName.Get("Results", IMAGE_NS)).Nodes() select imageResult;

            if (imageResults.Count() > 0)
            {
                var imageSearchResults = new ImageCollection(from result in imageResults
                                                             select new ImageItem
                                                                 {
                                                                     // Each result is cast to XElement and must contain
                                                                     // Url, MediaUrl, Title and Thumbnail children; if
                                                                     // one is missing, Element returns null and reading
                                                                     // Value throws.
                                                                     Url = ((XElement)result).Element(XName.Get("Url", IMAGE_NS)).Value,
                                                                     MediaUrl = ((XElement)result).Element(XName.Get("MediaUrl", IMAGE_NS)).Value,
                                                                     Title = ((XElement)result).Element(XName.Get("Title", IMAGE_NS)).Value,
                                                                     ThumbnailUrl = ((XElement)result).Element(XName.Get("Thumbnail", IMAGE_NS)).Value
                                                                 });
                return imageSearchResults;
            }
            else
            {
                return null;
            }
        }
    }

    [DataContract]
    public class YouTubePlayListItem
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Id { get; set; }
        
    }

    [DataContract]
    public class ImageItem
    {
        private string _title;

        [DataMember]
        public string Title
        {
            get { return _title; }
            set {
                _title =value; }
        }
        
        [DataMember]
        public string MediaUrl { get; set; }
        
        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string ThumbnailUrl { get; set; }
    }
}
