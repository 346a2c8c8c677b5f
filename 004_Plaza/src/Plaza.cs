/*
 * Adapts objects from the P2ClientGateMTA64 COM library to the program's own interfaces, and turns
 * COM exception codes into message text. TableSetAdapter creates a COM table set. It routes
 * ISessionSettings calls onto that table set's ini loading, per-table revision and LifeNum
 * members, and exposes the table set itself to other code in the assembly. RecordAdapter wraps a
 * record handed in by its caller and answers IMessageReader calls by reading that record.
 * ComErrorMessages holds a fixed table of texts keyed by category and position, built when the
 * class is first used. GetErrorMessage picks one text from an exception's error code, or falls
 * back to one of two texts filled in with the full code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ecng.Common;

/// <summary>
/// Each instance owns one table set, created in its constructor. The ISessionSettings members are
/// implemented explicitly, so they can be called only through an ISessionSettings reference, not
/// through a TableSetAdapter variable. Every one of them forwards straight to the COM object with
/// no checks or caching of its own.
/// </summary>
internal sealed class TableSetAdapter : ISessionSettings
{
  /// <summary>
  /// Internal rather than private, so other code in the assembly can reach the same COM table set
  /// that the ISessionSettings methods change. Both routes act on one object, so changes made
  /// either way are visible to the other.
  /// </summary>
  internal readonly P2ClientGateMTA64.CP2TableSet TableSet;
  public TableSetAdapter()
  {
    // Instantiating the coclass needs the COM library to be available. If the object cannot be
    // created, the constructor throws and no adapter is produced.
    TableSet = new P2ClientGateMTA64.CP2TableSetClass();
  }
  /// <summary>
  /// Passes both strings unchanged to InitFromIni2, ini first and path second. No checks are made
  /// here, so empty or null values reach the COM call as they are.
  /// </summary>
  void ISessionSettings.SetProperty(string ini, string path)
  {
    TableSet.InitFromIni2(ini, path);
  }
  /// <summary>
  /// set_rev is the setter form of an indexed property. The table name acts as the index and value
  /// is the new revision stored under it.
  /// </summary>
  void ISessionSettings.SetLongProperty(string tableName, long value)
  {
    TableSet.set_rev(tableName, value);
  }
  /// <summary>
  /// Reads the same LifeNum property that SetIntProperty writes. A value set through one of the
  /// pair is what the other reads back, as far as the COM object keeps it.
  /// </summary>
  int ISessionSettings.GetIntProperty()
  {
    return TableSet.LifeNum;
  }
  /// <summary>
  /// Writes LifeNum directly with no range check, so any int, including zero or a negative number,
  /// is passed to the COM object.
  /// </summary>
  void ISessionSettings.SetIntProperty(int value)
  {
    TableSet.LifeNum = value;
  }
}
/// <summary>
/// Wraps an existing COM record supplied by the caller. Nothing in this class creates or releases
/// the record.
/// </summary>
internal sealed class RecordAdapter : IMessageReader
{
  private readonly P2ClientGateMTA64.CP2Record Record;
  /// <summary>
  /// The record is stored as given. A null is not rejected here and would only fail on the first
  /// read through either IMessageReader method.
  /// </summary>
  public RecordAdapter(P2ClientGateMTA64.CP2Record rec)
  {
    Record = rec;
  }
  /// <summary>
  /// Reads the named field through GetValAsLong and returns that number unchanged as the result.
  /// The field is looked up by name on every call.
  /// </summary>
  int IMessageReader.GetFieldIndex(string fieldName)
  {
    return Record.GetValAsLong(fieldName);
  }
  /// <summary>
  /// Reads by position: the uint index goes straight to GetValAsVariantByIndex. The COM VARIANT
  /// comes back as a boxed .NET object whose runtime type depends on the field, so callers must
  /// check or convert it.
  /// </summary>
  object IMessageReader.GetFieldValue(uint index)
  {
    return Record.GetValAsVariantByIndex(index);
  }
}
/// <summary>
/// Static class so that GetErrorMessage can be an extension method on COMException. Its only state
/// is the read-only message table below.
/// </summary>
internal static class ComErrorMessages
{
  /// <summary>
  /// Maps a category number to its messages in position order: entry n of a list is the text for
  /// code n in that category. The keys run from 0 to 21 with 17 absent, and the lists differ in
  /// length. Each text is decoded once, when the static field is initialized. No code here adds to
  /// or changes the table afterwards, so every lookup sees the same contents.
  /// </summary>
  private static readonly Dictionary<int, List<string>> messagesByFacility = new Dictionary<int, List<string>>
  {
    { 0, new List<string>
      {
        ResourceStrings.DecodeString(1600596215),
        ResourceStrings.DecodeString(1600596198),
        ResourceStrings.DecodeString(1600596187),
        ResourceStrings.DecodeString(1600596006),
        ResourceStrings.DecodeString(1600595972),
        ResourceStrings.DecodeString(1600596066),
        ResourceStrings.DecodeString(1600596033),
        ResourceStrings.DecodeString(1600596394),
        ResourceStrings.DecodeString(1600596470),
        ResourceStrings.DecodeString(1600596434),
        ResourceStrings.DecodeString(1600596281),
        ResourceStrings.DecodeString(1600596234),
        ResourceStrings.DecodeString(1600596332),
        ResourceStrings.DecodeString(1600596303),
        ResourceStrings.DecodeString(1600596653),
        ResourceStrings.DecodeString(1600596609),
        ResourceStrings.DecodeString(1600596715),
        ResourceStrings.DecodeString(1600596680),
        ResourceStrings.DecodeString(1600596499),
        ResourceStrings.DecodeString(1600596594),
        ResourceStrings.DecodeString(1600596561),
        ResourceStrings.DecodeString(1600596920),
        ResourceStrings.DecodeString(1600596887),
        ResourceStrings.DecodeString(1600596981),
        ResourceStrings.DecodeString(1600596956),
        ResourceStrings.DecodeString(1600596795),
        ResourceStrings.DecodeString(1600596766),
        ResourceStrings.DecodeString(1600596834),
        ResourceStrings.DecodeString(1600596810),
      }
    },
    { 1, new List<string>
      {
        ResourceStrings.DecodeString(1600595106),
        ResourceStrings.DecodeString(1600595074),
        ResourceStrings.DecodeString(1600595180),
        ResourceStrings.DecodeString(1600594997),
        ResourceStrings.DecodeString(1600594966),
        ResourceStrings.DecodeString(1600595062),
      }
    },
    { 2, new List<string>
      {
        ResourceStrings.DecodeString(1600595043),
        ResourceStrings.DecodeString(1600595012),
        ResourceStrings.DecodeString(1600595387),
        ResourceStrings.DecodeString(1600595354),
        ResourceStrings.DecodeString(1600595452),
        ResourceStrings.DecodeString(1600595420),
        ResourceStrings.DecodeString(1600595249),
        ResourceStrings.DecodeString(1600595221),
        ResourceStrings.DecodeString(1600595319),
        ResourceStrings.DecodeString(1600595304),
        ResourceStrings.DecodeString(1600595274),
        ResourceStrings.DecodeString(1600595628),
        ResourceStrings.DecodeString(1600595585),
        ResourceStrings.DecodeString(1600595680),
        ResourceStrings.DecodeString(1600595651),
        ResourceStrings.DecodeString(1600595493),
        ResourceStrings.DecodeString(1600595462),
        ResourceStrings.DecodeString(1600595557),
        ResourceStrings.DecodeString(1600595534),
        ResourceStrings.DecodeString(1600595882),
        ResourceStrings.DecodeString(1600595954),
        ResourceStrings.DecodeString(1600595924),
        ResourceStrings.DecodeString(1600595913),
        ResourceStrings.DecodeString(1600595735),
        ResourceStrings.DecodeString(1600595824),
        ResourceStrings.DecodeString(1600595792),
        ResourceStrings.DecodeString(1600594110),
        ResourceStrings.DecodeString(1600594079),
        ResourceStrings.DecodeString(1600594173),
        ResourceStrings.DecodeString(1600594136),
      }
    },
    { 3, new List<string>
      {
        ResourceStrings.DecodeString(1600593970),
        ResourceStrings.DecodeString(1600593961),
        ResourceStrings.DecodeString(1600594039),
        ResourceStrings.DecodeString(1600594011),
        ResourceStrings.DecodeString(1600594367),
        ResourceStrings.DecodeString(1600594308),
        ResourceStrings.DecodeString(1600594403),
      }
    },
    { 4, new List<string>
      {
        ResourceStrings.DecodeString(1600594394),
        ResourceStrings.DecodeString(1600594234),
        ResourceStrings.DecodeString(1600594206),
        ResourceStrings.DecodeString(1600594290),
        ResourceStrings.DecodeString(1600594258),
        ResourceStrings.DecodeString(1600594613),
        ResourceStrings.DecodeString(1600594576),
      }
    },
    { 5, new List<string>
      {
        ResourceStrings.DecodeString(1600594573),
        ResourceStrings.DecodeString(1600594668),
        ResourceStrings.DecodeString(1600594639),
        ResourceStrings.DecodeString(1600594477),
        ResourceStrings.DecodeString(1600594440),
      }
    },
    { 6, new List<string>
      {
        ResourceStrings.DecodeString(1600594533),
        ResourceStrings.DecodeString(1600594496),
        ResourceStrings.DecodeString(1600594863),
        ResourceStrings.DecodeString(1600594828),
        ResourceStrings.DecodeString(1600594925),
        ResourceStrings.DecodeString(1600594884),
        ResourceStrings.DecodeString(1600594727),
        ResourceStrings.DecodeString(1600594713),
        ResourceStrings.DecodeString(1600594809),
        ResourceStrings.DecodeString(1600594754),
        ResourceStrings.DecodeString(1600601248),
        ResourceStrings.DecodeString(1600601231),
        ResourceStrings.DecodeString(1600601314),
        ResourceStrings.DecodeString(1600601307),
        ResourceStrings.DecodeString(1600601148),
        ResourceStrings.DecodeString(1600601104),
        ResourceStrings.DecodeString(1600601206),
        ResourceStrings.DecodeString(1600601194),
        ResourceStrings.DecodeString(1600601153),
        ResourceStrings.DecodeString(1600601516),
        ResourceStrings.DecodeString(1600601486),
        ResourceStrings.DecodeString(1600601582),
        ResourceStrings.DecodeString(1600601549),
        ResourceStrings.DecodeString(1600601388),
        ResourceStrings.DecodeString(1600601359),
        ResourceStrings.DecodeString(1600601453),
        ResourceStrings.DecodeString(1600601418),
        ResourceStrings.DecodeString(1600601750),
        ResourceStrings.DecodeString(1600601737),
        ResourceStrings.DecodeString(1600601836),
      }
    },
    { 7, new List<string>
      {
        ResourceStrings.DecodeString(1600601816),
        ResourceStrings.DecodeString(1600601634),
        ResourceStrings.DecodeString(1600601601),
        ResourceStrings.DecodeString(1600601711),
        ResourceStrings.DecodeString(1600601676),
        ResourceStrings.DecodeString(1600602025),
        ResourceStrings.DecodeString(1600602103),
        ResourceStrings.DecodeString(1600602067),
        ResourceStrings.DecodeString(1600601914),
        ResourceStrings.DecodeString(1600601885),
        ResourceStrings.DecodeString(1600601954),
        ResourceStrings.DecodeString(1600601921),
        ResourceStrings.DecodeString(1600600233),
        ResourceStrings.DecodeString(1600600305),
      }
    },
    { 8, new List<string>
      {
        ResourceStrings.DecodeString(1600600278),
        ResourceStrings.DecodeString(1600600268),
        ResourceStrings.DecodeString(1600600096),
        ResourceStrings.DecodeString(1600600069),
        ResourceStrings.DecodeString(1600600166),
        ResourceStrings.DecodeString(1600600129),
        ResourceStrings.DecodeString(1600600482),
        ResourceStrings.DecodeString(1600600465),
        ResourceStrings.DecodeString(1600600564),
        ResourceStrings.DecodeString(1600600535),
        ResourceStrings.DecodeString(1600600378),
        ResourceStrings.DecodeString(1600600350),
        ResourceStrings.DecodeString(1600600443),
        ResourceStrings.DecodeString(1600600387),
        ResourceStrings.DecodeString(1600600725),
        ResourceStrings.DecodeString(1600600819),
        ResourceStrings.DecodeString(1600600795),
        ResourceStrings.DecodeString(1600600624),
        ResourceStrings.DecodeString(1600600582),
        ResourceStrings.DecodeString(1600600675),
        ResourceStrings.DecodeString(1600601015),
        ResourceStrings.DecodeString(1600600964),
        ResourceStrings.DecodeString(1600601063),
        ResourceStrings.DecodeString(1600601028),
        ResourceStrings.DecodeString(1600600889),
        ResourceStrings.DecodeString(1600600859),
        ResourceStrings.DecodeString(1600600956),
        ResourceStrings.DecodeString(1600600936),
        ResourceStrings.DecodeString(1600600909),
        ResourceStrings.DecodeString(1600599210),
        ResourceStrings.DecodeString(1600599182),
        ResourceStrings.DecodeString(1600599265),
        ResourceStrings.DecodeString(1600599237),
        ResourceStrings.DecodeString(1600599078),
        ResourceStrings.DecodeString(1600599043),
        ResourceStrings.DecodeString(1600599149),
        ResourceStrings.DecodeString(1600599478),
        ResourceStrings.DecodeString(1600599450),
        ResourceStrings.DecodeString(1600599524),
        ResourceStrings.DecodeString(1600599498),
        ResourceStrings.DecodeString(1600599314),
        ResourceStrings.DecodeString(1600599418),
        ResourceStrings.DecodeString(1600599362),
        ResourceStrings.DecodeString(1600599714),
        ResourceStrings.DecodeString(1600599683),
        ResourceStrings.DecodeString(1600599777),
        ResourceStrings.DecodeString(1600599600),
        ResourceStrings.DecodeString(1600599580),
      }
    },
    { 9, new List<string>
      {
        ResourceStrings.DecodeString(1600599560),
        ResourceStrings.DecodeString(1600599636),
        ResourceStrings.DecodeString(1600599996),
        ResourceStrings.DecodeString(1600599952),
      }
    },
    { 10, new List<string>
      {
        ResourceStrings.DecodeString(1600599946),
        ResourceStrings.DecodeString(1600600047),
        ResourceStrings.DecodeString(1600600011),
        ResourceStrings.DecodeString(1600599849),
        ResourceStrings.DecodeString(1600599935),
        ResourceStrings.DecodeString(1600599903),
        ResourceStrings.DecodeString(1600598197),
        ResourceStrings.DecodeString(1600598148),
        ResourceStrings.DecodeString(1600598251),
        ResourceStrings.DecodeString(1600598216),
        ResourceStrings.DecodeString(1600598059),
        ResourceStrings.DecodeString(1600598133),
        ResourceStrings.DecodeString(1600598120),
        ResourceStrings.DecodeString(1600598090),
        ResourceStrings.DecodeString(1600598446),
        ResourceStrings.DecodeString(1600598407),
        ResourceStrings.DecodeString(1600598504),
      }
    },
    { 11, new List<string>
      {
        ResourceStrings.DecodeString(1600598466),
        ResourceStrings.DecodeString(1600598329),
        ResourceStrings.DecodeString(1600598298),
        ResourceStrings.DecodeString(1600598396),
        ResourceStrings.DecodeString(1600598354),
        ResourceStrings.DecodeString(1600598346),
        ResourceStrings.DecodeString(1600598691),
        ResourceStrings.DecodeString(1600598670),
        ResourceStrings.DecodeString(1600598740),
        ResourceStrings.DecodeString(1600598582),
      }
    },
    { 12, new List<string>
      {
        ResourceStrings.DecodeString(1600598570),
        ResourceStrings.DecodeString(1600598528),
        ResourceStrings.DecodeString(1600598615),
        ResourceStrings.DecodeString(1600598603),
        ResourceStrings.DecodeString(1600598959),
        ResourceStrings.DecodeString(1600598924),
        ResourceStrings.DecodeString(1600599019),
        ResourceStrings.DecodeString(1600598986),
        ResourceStrings.DecodeString(1600598824),
        ResourceStrings.DecodeString(1600598794),
        ResourceStrings.DecodeString(1600598894),
        ResourceStrings.DecodeString(1600598848),
        ResourceStrings.DecodeString(1600588963),
        ResourceStrings.DecodeString(1600588930),
      }
    },
    { 13, new List<string>
      {
        ResourceStrings.DecodeString(1600589052),
        ResourceStrings.DecodeString(1600589008),
        ResourceStrings.DecodeString(1600588852),
        ResourceStrings.DecodeString(1600588820),
        ResourceStrings.DecodeString(1600588918),
        ResourceStrings.DecodeString(1600588886),
        ResourceStrings.DecodeString(1600588873),
        ResourceStrings.DecodeString(1600589204),
        ResourceStrings.DecodeString(1600589298),
        ResourceStrings.DecodeString(1600589279),
        ResourceStrings.DecodeString(1600589111),
        ResourceStrings.DecodeString(1600589096),
        ResourceStrings.DecodeString(1600589174),
        ResourceStrings.DecodeString(1600589141),
        ResourceStrings.DecodeString(1600589502),
        ResourceStrings.DecodeString(1600589469),
      }
    },
    { 14, new List<string>
      {
        ResourceStrings.DecodeString(1600589449),
        ResourceStrings.DecodeString(1600589530),
        ResourceStrings.DecodeString(1600589368),
        ResourceStrings.DecodeString(1600589338),
        ResourceStrings.DecodeString(1600589436),
        ResourceStrings.DecodeString(1600589405),
        ResourceStrings.DecodeString(1600589758),
        ResourceStrings.DecodeString(1600589719),
        ResourceStrings.DecodeString(1600589812),
        ResourceStrings.DecodeString(1600589781),
        ResourceStrings.DecodeString(1600589618),
        ResourceStrings.DecodeString(1600589613),
        ResourceStrings.DecodeString(1600589578),
        ResourceStrings.DecodeString(1600589676),
      }
    },
    { 15, new List<string>
      {
        ResourceStrings.DecodeString(1600589636),
        ResourceStrings.DecodeString(1600587936),
        ResourceStrings.DecodeString(1600587916),
        ResourceStrings.DecodeString(1600588001),
        ResourceStrings.DecodeString(1600587971),
        ResourceStrings.DecodeString(1600587812),
        ResourceStrings.DecodeString(1600587802),
        ResourceStrings.DecodeString(1600587891),
        ResourceStrings.DecodeString(1600587860),
        ResourceStrings.DecodeString(1600588213),
        ResourceStrings.DecodeString(1600588183),
      }
    },
    { 16, new List<string>
      {
        ResourceStrings.DecodeString(1600588160),
        ResourceStrings.DecodeString(1600588266),
        ResourceStrings.DecodeString(1600588232),
        ResourceStrings.DecodeString(1600588053),
        ResourceStrings.DecodeString(1600588146),
        ResourceStrings.DecodeString(1600588112),
        ResourceStrings.DecodeString(1600588465),
        ResourceStrings.DecodeString(1600588433),
        ResourceStrings.DecodeString(1600588541),
      }
    },
    { 18, new List<string>
      {
        ResourceStrings.DecodeString(1600588501),
        ResourceStrings.DecodeString(1600588340),
        ResourceStrings.DecodeString(1600588308),
      }
    },
    { 19, new List<string>
      {
        ResourceStrings.DecodeString(1600588303),
        ResourceStrings.DecodeString(1600588394),
      }
    },
    { 20, new List<string>
      {
        ResourceStrings.DecodeString(1600588363),
        ResourceStrings.DecodeString(1600588704),
        ResourceStrings.DecodeString(1600588699),
      }
    },
    { 21, new List<string>
      {
        ResourceStrings.DecodeString(1600588789),
        ResourceStrings.DecodeString(1600588742),
        ResourceStrings.DecodeString(1600588577),
        ResourceStrings.DecodeString(1600588556),
        ResourceStrings.DecodeString(1600588631),
        ResourceStrings.DecodeString(1600586931),
        ResourceStrings.DecodeString(1600586906),
        ResourceStrings.DecodeString(1600586983),
        ResourceStrings.DecodeString(1600586958),
        ResourceStrings.DecodeString(1600586793),
        ResourceStrings.DecodeString(1600586752),
        ResourceStrings.DecodeString(1600586861),
        ResourceStrings.DecodeString(1600587189),
        ResourceStrings.DecodeString(1600587162),
        ResourceStrings.DecodeString(1600587232),
        ResourceStrings.DecodeString(1600587209),
      }
    },
  };
  /// <summary>
  /// Called as exception.GetErrorMessage(). It has three outcomes: the stored text for a known
  /// category and code, an out-of-range text for a known category whose list is too short, or a
  /// generic text for an unknown category. Both fallbacks are filled in with the full error code
  /// through Put.
  /// </summary>
  public static string GetErrorMessage(this global::System.Runtime.InteropServices.COMException exception)
  {
    // Rejects null before ErrorCode is read, so a null argument gives ArgumentNullException rather
    // than a NullReferenceException.
    if (exception == null)
      throw new ArgumentNullException(ResourceStrings.DecodeString(1600587041));
    // ErrorCode is the HRESULT carried by the COMException. The full value is kept in errorCode
    // for the fallback texts, while the masked parts below are used only for the table lookup.
    int errorCode = exception.ErrorCode;
    // Only the low 17 bits of the error code are used. Bits 12 to 16 pick the category and bits 0
    // to 11 pick the message within it, so any higher bits, including the sign bit of a failure
    // HRESULT, are ignored. For example, 0x00003005 gives category (0x3005 & 0x1FFFF) >> 12 = 3 and
    // code 5.
    int facility = (errorCode & 131071) >> 12;
    // Masking keeps code between 0 and 4095, and the facility between 0 and 31. Neither can be
    // negative, even when errorCode is a negative failure HRESULT. So a list index can never go
    // below zero and only the upper bound needs checking.
    int code = errorCode & 4095;
    // Category 17 and any other category with no entry fall through to the generic text with the
    // raw code.
    if (messagesByFacility.ContainsKey(facility))
    {
      // The key is known to exist at this point, so the indexer cannot throw KeyNotFoundException.
      var messages = messagesByFacility[facility];
      // Every list holds far fewer than 4096 entries, so a code past the end of its list returns
      // the out-of-range text. For example, 0x00013002 gives category 19 and code 2. Category 19
      // has only two entries, at indexes 0 and 1, so 2 >= 2 holds and the fallback is returned
      // with the whole value 0x13002 passed to Put, not the masked code.
      if (code >= messages.Count)
        return ResourceStrings.DecodeString(1600587029).Put(errorCode);
      // Returns the stored text on its own. Unlike the two fallbacks, it does not include the
      // error code, so callers who need the number must read it from the exception.
      return messages[code];
    }
    else
      return ResourceStrings.DecodeString(1600587121).Put(errorCode);
  }
}
