/*
 * Holds the settings for one puzzle: image source, file name, piece count, preview flag and id.
 * They are built from a string dictionary or from XML. The URI overload opens a reader and hands
 * it to the XmlReader overload. That overload moves to the Puzzle element and fills fields from
 * its children by element name until an end tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EmbeddedPlayer
{
    public class PuzzleConfig
    {
        public string Source { get; set; } // URL to image
        public string Filename { get; set; }
        public int Count { get; set; }
        public bool ShowPreview { get; set; }

        public string PuzzleId { get;set;}

        public static PuzzleConfig Load(IDictionary<string, string> InitParams)
        {

            // Count uses Convert.ToInt32, so a non-numeric string throws FormatException.
            // ShowPreview is parsed as an integer, so "0" gives false and any other number, such
            // as "1" or "2", gives true.
            return new PuzzleConfig()
            {
                Source = InitParams["ImageUrl"],
                Filename = InitParams["Filename"],
                Count = Convert.ToInt32(InitParams["Count"]),
                ShowPreview = Convert.ToBoolean(Convert.ToInt32(InitParams["ShowPreview"])),
                PuzzleId = InitParams["PuzzleId"]
                
            };

        }

        public static PuzzleConfig Load(Uri ConfigUrl)
        {
            // OriginalString keeps a relative URI as written. The reader is disposed when the
            // config has been read.
            using (XmlReader reader = XmlReader.Create(ConfigUrl.OriginalString))
            {
                return Load(reader);
            }
        }

        public static PuzzleConfig Load(XmlReader reader)
        {
            PuzzleConfig config = new PuzzleConfig();

            while (reader.Read() && reader.Name != "Puzzle") ;
            // Moves past the Puzzle start tag to its first child node.
            reader.Read();

            do
            {
                
            
                // Each matched case reads the element's content and moves past its end tag.
                // Default skips any other node. The loop stops at the first end element reached,
                // the closing Puzzle tag. Example: Count holding 12 followed by an unknown element
                // gives Count = 12, skips the other element and stops at the Puzzle close.
                switch (reader.Name)
                {
                    case "Source":
                        config.Source = reader.ReadElementContentAsString();
                        break;

                    case "Filename":
                        config.Filename = reader.ReadElementContentAsString();
                        break;

                    case "Count":
                        config.Count = reader.ReadElementContentAsInt();
                        break;

                    case "ShowPreview":
                        // Zero gives false and any other integer gives true, matching the
                        // dictionary overload.
                        config.ShowPreview = Convert.ToBoolean(reader.ReadElementContentAsInt());
                        break;

                    case "PuzzleId":
                        config.PuzzleId = reader.ReadElementContentAsString();
                        break;

                    default:
                        reader.Skip();

                        break;
                }

                

            }

            while (reader.NodeType != XmlNodeType.EndElement);

            // Elements that are absent leave their defaults: null strings, Count 0 and ShowPreview
            // false.
            return config;
        }
    }
}
