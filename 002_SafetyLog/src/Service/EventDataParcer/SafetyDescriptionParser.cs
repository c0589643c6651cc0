/*
 * Loads every *.xml file in one folder and deserialises each into one T with a single
 * XmlSerializer, returning them in the order Directory.GetFiles gives. A missing folder stops the
 * load with SafetyLogException. So does any file that fails to open or parse, in which case the
 * original error is kept as the inner exception and no partial list is returned. An empty folder
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SafetyLog.CustomException;

namespace SafetyLog.Service.EventDataParcer;

internal static class SafetyDescriptionParser<T>
{
    internal static List<T> ParseXml(string pathToFolder)
    {
        List<T> datas = new List<T>();
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        if (!Directory.Exists(pathToFolder))
        {
            throw new SafetyLogException($"Directory {Path.GetFullPath(pathToFolder)} not found.");
        }

        var files = Directory.GetFiles(pathToFolder, "*.xml");

        foreach (var file in files)
        {
            try
            {
                using StreamReader reader = new StreamReader(file);
                datas.Add((T)serializer.Deserialize(reader));
            }
            catch (Exception e)
            {
                throw new SafetyLogException($"An error occurred while processing the file {file}", e);
            }
        }

        return datas;
    }
}
