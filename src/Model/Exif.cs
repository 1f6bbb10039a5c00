/*
 * Tags are attached to images and later turned into a JPEG APP1 Exif segment. AddTag sets each tag
 * on the Image through GDI+, and also keeps its own copy in a weak table keyed by that image.
 * CreateApp1Segment reads that copy and splits the tags into IFD0, Exif IFD and GPS IFD. It uses
 * GetIfdSize to work out where each IFD will start, then writes a little-endian TIFF block with
 * WriteIfd and puts the APP1 marker, the length and the Exif identifier in front of it. GetIfdSize
 * and WriteIfd must agree on the layout, or the pointers will point to the wrong place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;

namespace MPlayer_FormVer.Model
{
    /// <summary>
    /// 画像に付ける EXIF タグ
    /// </summary>
    public static class Exif
    {
        #region enums

        /// <summary>
        /// タグ（値は EXIF / GPS のタグ番号）
        /// </summary>
        public enum ID
        {
            MANUFACTURER = 0x010F,  // Make
            SOFTWARE = 0x0131,      // Software
            EXIF_VER = 0x9000,      // ExifVersion
            RECORD_DATE = 0x9003,   // DateTimeOriginal
            /// <summary>
            /// Every GPS tag number here is below 0x0100, and CreateApp1Segment uses that test to
            /// pick GPS IFD entries. A new member below 0x0100 would go to the GPS IFD. A new
            /// member at or above 0x0100 outside the four IFD0/Exif tags would be left out of the
            /// segment.
            /// </summary>
            GPS_VER = 0x0000,       // GPSVersionID
            LAT_NorS = 0x0001,      // GPSLatitudeRef
            LATITUDE = 0x0002,      // GPSLatitude
            LNG_EorW = 0x0003,      // GPSLongitudeRef
            LONGITUDE = 0x0004,     // GPSLongitude
            SPEED_UNIT = 0x000C,    // GPSSpeedRef
            SPEED = 0x000D,         // GPSSpeed
            DIR_UNIT = 0x0010,      // GPSImgDirectionRef
            DIR = 0x0011,           // GPSImgDirection
            GPSTYPE = 0x0012        // GPSMapDatum
        }

        #endregion

        #region constants

        /// <summary>
        /// TIFF field type codes. GetCount treats every type other than Long and Rational as one
        /// byte per value.
        /// </summary>
        private const short TypeByte = 1;
        private const short TypeAscii = 2;
        private const short TypeLong = 4;
        private const short TypeRational = 5;
        private const short TypeUndefined = 7;

        /// <summary>
        /// Tag numbers of the IFD0 entries that hold the offsets of the Exif IFD and the GPS IFD.
        /// </summary>
        private const int TagExifIfd = 0x8769;
        private const int TagGpsIfd = 0x8825;

        #endregion

        #region fields

        /// <summary>
        /// 画像ごとに付けたタグ（保存時に JPEG の EXIF に書き込む）
        /// </summary>
        private static readonly ConditionalWeakTable<Image, List<PropertyItem>> tags = new ConditionalWeakTable<Image, List<PropertyItem>>();

        #endregion

        #region public methods

        /// <summary>
        /// 画像にタグを付ける
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="template">値を入れる PropertyItem</param>
        /// <param name="id">タグ</param>
        /// <param name="bytes">値</param>
        public static void AddTag(Image image, PropertyItem template, ID id, byte[] bytes)
        {
            // The caller's template is changed in place, and its Value refers to the caller's
            // array.
            template.Id = (int)id;
            template.Type = GetType(id);
            template.Len = bytes.Length;
            template.Value = bytes;
            try
            {
                image.SetPropertyItem(template);
            }
            catch (Exception)
            {
                // Mono (libgdiplus) は SetPropertyItem に対応していない。保存時に書き込む
            }

            // PropertyItem has no public constructor, so an uninitialized one is made. Its bytes
            // are cloned so that later changes to the caller's array do not change the saved tag.
            PropertyItem item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
            item.Id = template.Id;
            item.Type = template.Type;
            item.Len = template.Len;
            item.Value = (byte[])bytes.Clone();
            // The table holds the image weakly, so this entry does not keep the image alive. The
            // list is created the first time a tag is added to an image.
            List<PropertyItem> list = tags.GetOrCreateValue(image);
            // A second tag with the same Id replaces the first, so the last call wins.
            list.RemoveAll(p => p.Id == item.Id);
            list.Add(item);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// 画像に付けたタグから JPEG の APP1（EXIF）セグメントを作る。タグが無い場合は null
        /// </summary>
        internal static byte[] CreateApp1Segment(Image image)
        {
            List<PropertyItem> list;
            // Returns null when the image is null, was never tagged, or has an empty tag list.
            if (image == null || !tags.TryGetValue(image, out list) || list.Count == 0)
            {
                return null;
            }

            List<PropertyItem> ifd0 = list.Where(p => p.Id == (int)ID.MANUFACTURER || p.Id == (int)ID.SOFTWARE).ToList();
            List<PropertyItem> exifIfd = list.Where(p => p.Id == (int)ID.EXIF_VER || p.Id == (int)ID.RECORD_DATE).ToList();
            List<PropertyItem> gpsIfd = list.Where(p => p.Id < 0x0100).ToList();

            // IFD0 には Exif IFD・GPS IFD へのポインタを置く（値はあとで決まる）
            PropertyItem exifPointer = CreateItem(TagExifIfd, TypeLong, new byte[4]);
            // The pointers start as four zero bytes. They are added only when their IFD has
            // entries, and this must happen before the sizes are computed because it changes the
            // size of IFD0.
            PropertyItem gpsPointer = CreateItem(TagGpsIfd, TypeLong, new byte[4]);
            if (exifIfd.Count > 0)
            {
                ifd0.Add(exifPointer);
            }
            if (gpsIfd.Count > 0)
            {
                ifd0.Add(gpsPointer);
            }

            // Example: IFD0 holds a 10-byte Software value plus the Exif pointer, giving 2+24+4+10
            // = 40 bytes, so exifOffset = 48. An Exif IFD holding a 4-byte version and a 20-byte
            // date gives 2+24+4+20 = 50 bytes, so gpsOffset = 98.
            const int headerSize = 8;
            int exifOffset = headerSize + GetIfdSize(ifd0);
            int gpsOffset = exifOffset + GetIfdSize(exifIfd);
            // Replacing Value swaps in a new 4-byte array, so Len still matches. The writers read
            // Value.Length and not Len.
            exifPointer.Value = ToBytes((uint)exifOffset);
            gpsPointer.Value = ToBytes((uint)gpsOffset);

            using (MemoryStream tiff = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(tiff))
            {
                // TIFF ヘッダ（リトルエンディアン。BinaryWriter は常にリトルエンディアンで書く）
                writer.Write(new byte[] { 0x49, 0x49, 0x2A, 0x00 });
                // The offset of IFD0, which starts right after the 8-byte header.
                writer.Write((uint)headerSize);
                WriteIfd(writer, ifd0, headerSize);
                // An empty IFD is skipped here, just as GetIfdSize counts it as 0 bytes, so the
                // offsets computed earlier stay correct.
                if (exifIfd.Count > 0)
                {
                    WriteIfd(writer, exifIfd, exifOffset);
                }
                if (gpsIfd.Count > 0)
                {
                    WriteIfd(writer, gpsIfd, gpsOffset);
                }
                writer.Flush();

                byte[] body = tiff.ToArray();
                // The APP1 length counts its own 2 bytes, the 6-byte identifier and the TIFF body,
                // but not the FF E1 marker. It is written high byte first.
                int length = 2 + 6 + body.Length;
                using (MemoryStream segment = new MemoryStream())
                {
                    segment.WriteByte(0xFF);
                    segment.WriteByte(0xE1);
                    segment.WriteByte((byte)(length >> 8));
                    segment.WriteByte((byte)length);
                    segment.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
                    segment.Write(body, 0, body.Length);
                    return segment.ToArray();
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// タグの型
        /// </summary>
        private static short GetType(ID id)
        {
            // Every tag not listed here, such as Make, Software, DateTimeOriginal, the Ref tags
            // and GPSMapDatum, is stored as ASCII.
            switch (id)
            {
                case ID.GPS_VER:
                    return TypeByte;
                case ID.EXIF_VER:
                    return TypeUndefined;
                case ID.LATITUDE:
                case ID.LONGITUDE:
                case ID.SPEED:
                case ID.DIR:
                    return TypeRational;
                default:
                    return TypeAscii;
            }
        }

        private static PropertyItem CreateItem(int id, short type, byte[] value)
        {
            // Value is stored by reference, so assigning a new Value later replaces what gets
            // written.
            PropertyItem item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
            item.Id = id;
            item.Type = type;
            item.Len = value.Length;
            item.Value = value;
            return item;
        }

        /// <summary>
        /// 値の個数（型の大きさで割る）
        /// </summary>
        private static int GetCount(PropertyItem item)
        {
            // Example: a latitude made of three rationals is 24 bytes, so the count is 24/8 = 3.
            switch (item.Type)
            {
                case TypeLong:
                    return item.Value.Length / 4;
                case TypeRational:
                    return item.Value.Length / 8;
                default:
                    return item.Value.Length;
            }
        }

        /// <summary>
        /// IFD（エントリ数、エントリ、次の IFD、4バイトを超える値）の大きさ
        /// </summary>
        private static int GetIfdSize(List<PropertyItem> items)
        {
            // An empty IFD takes no space, which matches CreateApp1Segment not writing it.
            if (items.Count == 0)
            {
                return 0;
            }
            // The IFD holds a 2-byte entry count, 12 bytes per entry and a 4-byte next-IFD
            // pointer. Values longer than 4 bytes come after that and are rounded up to an even
            // length, so 5 bytes becomes 6.
            int size = 2 + 12 * items.Count + 4;
            foreach (PropertyItem item in items.Where(p => p.Value.Length > 4))
            {
                size += (item.Value.Length + 1) & ~1;
            }
            return size;
        }

        /// <summary>
        /// IFD を書く
        /// </summary>
        /// <param name="writer">書き込み先</param>
        /// <param name="items">タグ</param>
        /// <param name="offset">TIFF ヘッダ先頭からの IFD の位置</param>
        private static void WriteIfd(BinaryWriter writer, List<PropertyItem> items, int offset)
        {
            // Entries are written in ascending tag order, as TIFF requires. Out-of-line data
            // follows the same order, so the offsets handed out below match where the data is
            // written.
            List<PropertyItem> sorted = items.OrderBy(p => p.Id).ToList();
            // Out-of-line data starts right after the entry table and the next-IFD pointer.
            int dataOffset = offset + 2 + 12 * sorted.Count + 4;
            writer.Write((ushort)sorted.Count);
            foreach (PropertyItem item in sorted)
            {
                writer.Write((ushort)item.Id);
                writer.Write((ushort)item.Type);
                writer.Write((uint)GetCount(item));
                // Values longer than 4 bytes are stored elsewhere and the entry holds their
                // offset. Shorter values go straight into the entry, left-aligned and padded with
                // zeros.
                if (item.Value.Length > 4)
                {
                    writer.Write((uint)dataOffset);
                    dataOffset += (item.Value.Length + 1) & ~1;
                }
                else
                {
                    byte[] value = new byte[4];
                    item.Value.CopyTo(value, 0);
                    writer.Write(value);
                }
            }
            writer.Write(0u);   // 次の IFD は無い
            // The padding byte keeps each value at an even offset, as the offset step above and
            // GetIfdSize both assume.
            foreach (PropertyItem item in sorted.Where(p => p.Value.Length > 4))
            {
                writer.Write(item.Value);
                if (item.Value.Length % 2 != 0)
                {
                    writer.Write((byte)0);
                }
            }
        }

        /// <summary>
        /// uint32 をリトルエンディアンのバイト列にする
        /// </summary>
        private static byte[] ToBytes(uint v)
        {
            // The low byte comes first, the same order BinaryWriter uses.
            return new byte[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24) };
        }

        #endregion
    }
}
