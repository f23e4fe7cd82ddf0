/*
 * Loads localized strings and fonts from two data tables and serves them for the country currently
 * stored in DataManager. Initialize runs from the singleton's Awake: it builds the containers,
 * loads fonts and text, then picks the country and refreshes every registered LocalizeText.
 * GetText and GetFont read DataManager.CountryCode at call time, so changing the country and
 * calling RefreshAllLocalizeText updates the shown text.
 */
using UnityEngine;
using System.Collections.Generic;
using HDDefine;

namespace HDTextLanguage
{
    public class TextManager : Unity_Singleton<TextManager>
    {
        /// <summary>
        /// Maps each country to its key-to-string map. Every country except None gets a map, even
        /// when the map holds no strings.
        /// </summary>
        private Dictionary<HDCountryCode, Dictionary<string, string>> TextList = null;
        private List<LocalizeText> LocalizeTextList = null;
        /// <summary>
        /// Holds one font per country; the first table row for a country wins.
        /// </summary>
        private Dictionary<HDCountryCode, Font> fontList = null;

        /// <summary>
        /// The containers must exist before FontLoad and TextLoad fill them, and the text must be
        /// loaded before TextInitialize refreshes the LocalizeText objects.
        /// </summary>
        protected override void Initialize()
        {
            fontList = new Dictionary<HDCountryCode, Font>();
            LocalizeTextList = new List<LocalizeText>();
            TextList = new Dictionary<HDCountryCode, Dictionary<string, string>>();

            FontLoad();
            TextLoad();

            TextInitialize();
        }

        public void RefreshAllLocalizeText()
        {
            LocalizeTextList.ForEach((i) => i.RefreshText());
        }

        public void AddLocalizeText(LocalizeText TextObject)
        {
            LocalizeTextList.Add(TextObject);
        }
        public void RemoveLocalizeText(LocalizeText TextObject)
        {
            LocalizeTextList.Remove(TextObject);
        }

        /// <summary>
        /// Returns null when the font table has no row for the current country.
        /// </summary>
        public Font GetFont()
        {
            if (fontList.ContainsKey(Unity_Singleton<DataManager>.GetInstance().CountryCode))
            {
                return fontList[Unity_Singleton<DataManager>.GetInstance().CountryCode];
            }

            // 폰트가 없을 때엔 NULL 반환
            return null;
        }

        /// <summary>
        /// Falls back to the key itself when the country has no map or no entry, so a missing
        /// translation shows its key instead of failing.
        /// </summary>
        public string GetText(string keyString)
        {
            if (TextList.ContainsKey(Unity_Singleton<DataManager>.GetInstance().CountryCode))
            {
                Dictionary<string, string> countryMap = TextList[Unity_Singleton<DataManager>.GetInstance().CountryCode];

                if (countryMap.ContainsKey(keyString))
                    return countryMap[keyString];
            }

            return keyString;
        }

        /// <summary>
        /// KR and US load the named font from Resources/Font; every other country gets the built-in
        /// Arial font, whatever its fontName says.
        /// </summary>
        private void FontLoad()
        {
            FontDataFile file = new FontDataFile();

            for (int i = 0; i < file.Length; i++)
            {
                FontDataFile.FontData fontData = file.GetData(i);

                if (!fontList.ContainsKey(fontData.countryCode))
                {
                    if (fontData.countryCode == HDCountryCode.KR || fontData.countryCode == HDCountryCode.US)
                    {
                        Font FontObject = Resources.Load(string.Format("Font/{0}", fontData.fontName)) as Font;
                        fontList.Add(fontData.countryCode, FontObject);
                    }
                    else
                    {
                        Font FontObject = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                        fontList.Add(fontData.countryCode, FontObject);
                    }
                }
            }
        }

        /// <summary>
        /// For each row, every country except None gets a map, plus the entry under keyString when
        /// the row has a non-null string for that country. Dictionary.Add throws on a key that is
        /// already present, so each keyString may appear only once. TextDataFile fills only the US,
        /// KR, JP and TW columns, so the FR, ES and CN maps stay empty and GetText returns keys for
        /// those countries.
        /// </summary>
        private void TextLoad()
        {
            TextDataFile file = new TextDataFile();

            for (int i = 0; i < file.Length; i++)
            {
                TextDataFile.TextData textData = file.GetData(i);

                foreach (HDCountryCode code in System.Enum.GetValues(typeof(HDCountryCode)))
                {
                    if (code == HDCountryCode.None)
                        continue;

                    Dictionary<string, string> countryMap = null;

                    TextList.TryGetValue(code, out countryMap);

                    if (countryMap == null)
                    {
                        countryMap = new Dictionary<string, string>();
                        TextList.Add(code, countryMap);
                    }

                    switch (code)
                    {
                        case HDCountryCode.US:
                            {
                                if (textData.US != null)
                                    countryMap.Add(textData.keyString, textData.US);
                            }
                            break;

                        case HDCountryCode.KR:
                            {
                                if (textData.KR != null)
                                    countryMap.Add(textData.keyString, textData.KR);
                            }
                            break;
                        case HDCountryCode.TW:
                            {
                                if (textData.TW != null)
                                    countryMap.Add(textData.keyString, textData.TW);
                            }
                            break;
                        case HDCountryCode.FR:
                            {
                                if (textData.FR != null)
                                    countryMap.Add(textData.keyString, textData.FR);
                            }
                            break;
                        case HDCountryCode.CN:
                            {
                                if (textData.CN != null)
                                    countryMap.Add(textData.keyString, textData.CN);
                            }
                            break;
                        case HDCountryCode.ES:
                            {
                                if (textData.ES != null)
                                    countryMap.Add(textData.keyString, textData.ES);
                            }
                            break;
                        case HDCountryCode.JP:
                            {
                                if (textData.JP != null)
                                    countryMap.Add(textData.keyString, textData.JP);
                            }
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// A saved country string of "KR" or "TW" selects that country, and any other non-empty
        /// string selects US. With no saved string, the system language is used only while
        /// CountryCode is still None: Korean gives KR, Traditional Chinese gives TW and anything
        /// else gives US.
        /// </summary>
        public void TextInitialize()
        {
            if (!string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().mCountryCodeString))
            {
                // Load 된 CountryCode 가 있으면,
                if (Unity_Singleton<DataManager>.GetInstance().mCountryCodeString.Equals("KR"))
                    Unity_Singleton<DataManager>.GetInstance().CountryCode = HDCountryCode.KR;
                else if (Unity_Singleton<DataManager>.GetInstance().mCountryCodeString.Equals("TW"))
                    Unity_Singleton<DataManager>.GetInstance().CountryCode = HDCountryCode.TW;
                else
                    Unity_Singleton<DataManager>.GetInstance().CountryCode = HDCountryCode.US;
            }
            else
            {
                // Init 된 CountryCode 가 없으면(최초 접속시)
                if (Unity_Singleton<DataManager>.GetInstance().CountryCode == HDCountryCode.None)
                {
                    switch (Application.systemLanguage)
                    {
                        case SystemLanguage.Korean:
                            Unity_Singleton<DataManager>.GetInstance().CountryCode = HDCountryCode.KR;
                            break;
                        case SystemLanguage.ChineseTraditional:
                            Unity_Singleton<DataManager>.GetInstance().CountryCode = HDCountryCode.TW;
                            break;
                        default:
                            Unity_Singleton<DataManager>.GetInstance().CountryCode = HDCountryCode.US;
                            break;
                    }

                }
            }

            RefreshAllLocalizeText();
        }

        public class FontDataFile : HDDataFile
        {
            public class FontData
            {
                public int idx;
                public HDCountryCode countryCode;
                public string fontName;
            }

            private List<FontData> m_data = null;

            public FontDataFile()
                : base("Data/TextFont", true)
            {
                m_data = new List<FontData>();
                prepare();
            }

            /// <summary>
            /// When idx is not yet in m_data, gotoRow is called first; the indexer then relies on
            /// readRow having appended rows up to idx.
            /// </summary>
            public FontData GetData(int idx)
            {
                if (idx >= m_data.Count)
                    gotoRow(idx);

                return m_data[idx];
            }

            protected override void readRow(HDDataFile.RowReader reader, bool isTrueRead)
            {
                FontData data = new FontData();

                data.idx = reader.getInt();
                // The second column must be an exact HDCountryCode name, because Enum.Parse throws
                // on an unknown one.
                data.countryCode = (HDCountryCode)System.Enum.Parse(data.countryCode.GetType(), reader.getString());
                data.fontName = reader.getString();

                m_data.Add(data);
            }
        }

        public class TextDataFile : HDDataFile
        {
            public class TextData
            {
                public int idx;
                public string keyString;
                public string US;
                public string FR;
                public string ES;
                public string KR;
                public string JP;
                public string CN;
                public string TW;

            }

            private List<TextData> m_data = null;

            public TextDataFile() : base("Data/TextData", true)
            {
                m_data = new List<TextData>();
                prepare();
            }

            public TextData GetData(int idx)
            {
                if (idx >= m_data.Count)
                    gotoRow(idx);

                return m_data[idx];
            }

            /// <summary>
            /// Columns are read in the order idx, key, US, KR, JP, TW; the FR, ES and CN fields
            /// stay null.
            /// </summary>
            protected override void readRow(HDDataFile.RowReader reader, bool isTrueRead)
            {
                TextData data = new TextData();

                data.idx = reader.getInt();
                data.keyString = reader.getString();
                data.US = reader.getString();
                data.KR = reader.getString();
                data.JP = reader.getString();
                data.TW = reader.getString();

                m_data.Add(data);
            }
        }
    }

}
