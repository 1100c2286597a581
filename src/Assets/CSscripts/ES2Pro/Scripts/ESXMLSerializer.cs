/*
 * Saves and loads objects as XML text through ES2, using paths and settings from LocalSaveConfig.
 * Serialize writes XML into a string and stores it. Deserialize loads that string back, and
 * DeserializeText parses XML already in memory. Failures are logged and not rethrown: saving only
 * logs, and loading returns default(T).
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class ESXMLSerializer
{
    public static void Serialize<T>(string fileName, T instance)
    {
        Debug.Log("## Save XML " + LocalSaveConfig.GetSavePath(fileName));

        try
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // An empty prefix and namespace pair stops XmlSerializer from adding its default xsi
            // and xsd namespace declarations to the root element.
            namespaces.Add(string.Empty, string.Empty);

            XmlSerializer s = new XmlSerializer(typeof(T));

            using (StringWriter writer = new StringWriter())
            {
                s.Serialize(writer, instance, namespaces);
                ES2.Save(writer.ToString(), LocalSaveConfig.GetSavePath(fileName), LocalSaveConfig.ES2Config);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public static T Deserialize<T>(string fileName)
    {
        Debug.Log("## Load XML " + LocalSaveConfig.GetSavePath(fileName));

        // Check file exists for load
        if (!ES2.Exists(LocalSaveConfig.GetSavePath(fileName), LocalSaveConfig.ES2Config))
        {
            Debug.LogWarning("Deserialize - Do not have the file: " + LocalSaveConfig.GetSavePath(fileName));
            // A missing file is only a warning and yields default(T), such as null for a class
            // type.
            return default(T);
        }

        try
        {
            string data = ES2.Load<string>(LocalSaveConfig.GetSavePath(fileName), LocalSaveConfig.ES2Config);

            XmlSerializer s = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(data))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // With no resolver, external entities and DTDs referenced in the data are not
                // fetched.
                settings.XmlResolver = null;
                T rt = (T)s.Deserialize(XmlReader.Create(reader, settings));

                // A null result is logged and returns default(T), so callers see the same value
                // here as for a missing file or an exception.
                if (rt != null)
                {
                    return rt;
                }
                else
                {
                    Debug.LogError("Cannot Deserialize");
                    return default(T);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return default(T);
        }
    }

    /// <summary>
    /// Parses the same way as Deserialize but from a string already in hand, with no ES2 access.
    /// </summary>
    public static T DeserializeText<T>(string data)
    {
        try
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(data))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                T rt = (T)s.Deserialize(XmlReader.Create(reader, settings));

                if (rt != null)
                {
                    return rt;
                }
                else
                {
                    Debug.LogError("Cannot Deserialize");
                    return default(T);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return default(T);
        }
    }
}
