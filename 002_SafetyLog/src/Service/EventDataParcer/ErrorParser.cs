using System;
using System.Collections.Generic;
using System.Linq;
using SafetyLog.Service.ObjectCreator;
using SafetyLog.Service.EventDataParcer.TypeDescription.Error;

namespace SafetyLog.Service.EventDataParcer;

public static class ErrorParser
{
    private static List<enumerator> _errorEnums;
    private static List<enumerator> ErrorEnums => _errorEnums ??= SafetyDescriptionParser<enumerator>.ParseXml(Constants.ErrorEnumDescriptionPath);

    public static ErrorData GetErrorData(uint errCode) =>
        ObjectCreator<ErrorData>.Create(BitConverter.GetBytes(errCode), typeof(ErrorData));

    /// <summary>
    /// The name of the source in the errors description, or its number when it is not described.
    /// </summary>
    public static string GetSource(byte source) =>
        ErrorEnums.SelectMany(e => e.consts).FirstOrDefault(c => c.value == source)?.name ?? source.ToString();
}
