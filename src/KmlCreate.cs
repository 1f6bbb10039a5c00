/*
 * Writes recorded routes and events as a KML 2.2 document, either as a plain .kml file or as a KMZ
 * zip that holds it. CreateKml builds the whole tree in CreateDocument, with one LineString
 * placemark per location set and one Point placemark per event. It then streams the tree through
 * Save into the file or the zip entry. Only positions accepted by Maps.IsInRange are written.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using MPlayer_FormVer.DataClass;

namespace MPlayer_FormVer
{
    /// <summary>
    /// 経路とイベントを KML / KMZ に出力する
    /// </summary>
    public class KmlCreate
    {
        #region fields

        /// <summary>
        /// Every element is created in this namespace, so the root kml element carries it as the
        /// default xmlns.
        /// </summary>
        private static readonly XNamespace kml = "http://www.opengis.net/kml/2.2";

        #endregion

        #region public methods

        /// <summary>
        /// KML（isKmz なら doc.kml を収めた KMZ）を作成する
        /// </summary>
        /// <param name="path">保存先</param>
        /// <param name="locationSets">ファイルごとの位置（ファイルごとに1経路）</param>
        /// <param name="events">イベント</param>
        /// <param name="isKmz">KMZ で保存するか</param>
        public void CreateKml(string path, List<LocationDataSet> locationSets, List<EventData> events, bool isKmz)
        {
            // The document's name element is the output file name without its extension.
            XDocument document = CreateDocument(Path.GetFileNameWithoutExtension(path), locationSets, events);
            if (!isKmz)
            {
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    Save(document, stream);
                }
                return;
            }
            // The usings close the entry first, then the archive, then the file stream. The
            // archive writes its central directory when disposed, so this nesting keeps the KMZ
            // readable.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            using (Stream entry = archive.CreateEntry("doc.kml").Open())
            {
                Save(document, entry);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// KML の文書を作る
        /// </summary>
        private XDocument CreateDocument(string name, List<LocationDataSet> locationSets, List<EventData> events)
        {
            XElement root = new XElement(kml + "Document", new XElement(kml + "name", name));

            // 経路：ファイルごとに LineString
            foreach (LocationDataSet set in locationSets ?? new List<LocationDataSet>())
            {
                // Null lists are treated as empty. Points failing Maps.IsInRange are dropped, and
                // a set with no points left produces no placemark instead of an empty LineString.
                List<string> coordinates = set.Datas
                    .Where(d => Maps.IsInRange(d.Lon, d.Lat))
                    .Select(d => ToCoordinate(d.Lon, d.Lat))
                    .ToList();
                if (coordinates.Count == 0)
                {
                    continue;
                }
                // Each route is named after its set's InfoFileDate; tessellate 1 asks viewers to
                // drape the line over the terrain.
                root.Add(new XElement(kml + "Placemark",
                    new XElement(kml + "name", set.InfoFileDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)),
                    new XElement(kml + "LineString",
                        new XElement(kml + "tessellate", 1),
                        new XElement(kml + "coordinates", string.Join(" ", coordinates)))));
            }

            // イベント：1件ごとに Point
            foreach (EventData data in (events ?? new List<EventData>()).Where(e => Maps.IsInRange(e.Lon, e.Lat)))
            {
                // Each event becomes a point. Its name is the event text, its description repeats
                // the date, and its TimeStamp gives the same date in ISO form without a time-zone
                // offset.
                root.Add(new XElement(kml + "Placemark",
                    new XElement(kml + "name", data.Event),
                    new XElement(kml + "description", data.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)),
                    new XElement(kml + "TimeStamp",
                        new XElement(kml + "when", data.Date.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture))),
                    new XElement(kml + "Point",
                        new XElement(kml + "coordinates", ToCoordinate(data.Lon, data.Lat)))));
            }

            return new XDocument(new XDeclaration("1.0", "UTF-8", null), new XElement(kml + "kml", root));
        }

        /// <summary>
        /// "経度,緯度,0"
        /// </summary>
        private string ToCoordinate(double lon, double lat)
        {
            // KML puts longitude first and separates values with commas. The invariant culture
            // keeps the decimal separator a period, so 139.5 and 35.25 become "139.5,35.25,0",
            // with altitude always 0.
            return lon.ToString(CultureInfo.InvariantCulture) + "," + lat.ToString(CultureInfo.InvariantCulture) + ",0";
        }

        /// <summary>
        /// UTF-8 で書き込む
        /// </summary>
        private void Save(XDocument document, Stream stream)
        {
            // UTF8Encoding(false) writes no byte-order mark. Disposing the writer flushes it into
            // the stream, which the caller still owns and closes.
            XmlWriterSettings settings = new XmlWriterSettings() { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                document.Save(writer);
            }
        }

        #endregion
    }
}
