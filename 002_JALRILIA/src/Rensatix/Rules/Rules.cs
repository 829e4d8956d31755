/*
 * Declares fixed numeric code sets as int-backed enums with explicit values, so casting between an
 * int and any of these types gives the same number however the members are ordered.
 */
namespace Rensatix.Rules
{
    /// <summary>
    /// Declaration order does not follow numeric order: LA_STEPEVALUATED is 9 but is listed after
    /// 101, and LA_ALIAS is negative. Changing a number changes what every int cast to this type
    /// means.
    /// </summary>
    public enum RULES_ACTIONTYPES {
        LA_STEPACTIVATED = 0,
        LA_STEPABORTED = 1,
        LA_TASKASSIGNED = 2,
        LA_TASKCONFERED = 3,
        LA_INCIDENTABORTED = 4,
        LA_DIRECTACTIVATED = 5,
        LA_STEPACTIVATEDBYRETURN = 6,
        LA_EXECMANAGED = 100,
        LA_CALLWEB = 101,
        LA_STEPEVALUATED = 9,
        LA_INVALID = 999,
        LA_ALIAS = -1,
    }
    public enum RULES_BINDTYPES {
        AND = 0,
        OR = 1,
    }
    /// <summary>
    /// default(RULES_EVENTTYPES) is COMPLETED, because it is the member with 0. NONE is 999, not
    /// the default.
    /// </summary>
    public enum RULES_EVENTTYPES {
        ACTIVATE = 6,
        COMPLETED = 0,
        RETURNED = 1,
        RESUBMITTED = 7,
        RECIPIENT = 5,
        LATE = 4,
        FAILED = 3,
        ABORTED = 8,
        NONE = 999,
    }
    public enum RULES_EXPRESSIONTYPES {
        STANDARD = 0,
        RULEBASED = 1,
    }
    public enum RULES_OPERATORS {
        NONE = 0,
        EQUAL = 1,
        GREATERTHAN = 2,
        LESSTHAN = 3,
        GREATERTHANOREQUALTO = 4,
        LESSTHANOREQUALTO = 5,
        NOTEQUALTO = 6,
        TRUE = 7,
        FALSE = 8,
        CONTAINS = 9,
    }
    /// <summary>
    /// CONSTANT through ISDATE are separate single bits (1, 2, 4, 8, 16), so they can be ORed
    /// together; for example, CONSTANT | ISDATE gives 17. GLOBAL is 0, so any value with no bits
    /// set equals it. Without [Flags], ToString of 17 prints the number.
    /// </summary>
    public enum RULES_PROPERTYFLAGS {
        GLOBAL = 0,
        CONSTANT = 1,
        TOKEN = 2,
        ELSEACTION = 4,
        VARIABLE = 8,
        ISDATE = 16,
    }
    public enum RULES_RECIPIENTTYPES {
        USER = 0,
        JOBFUNCTION = 1,
        GROUP = 2,
        QUEUE = 3,
        CELLCONTENTS = 7,
        SUPCELLCONTENTS = 8,
        MANCELLCONTENTS = 9,
        WEIGHTEDGROUP = 10,
        SEQUENTIALGROUP = 11,
        FLOSTATION = 100,
        FLOSTATIONGROUP = 101,
        NONE = 1000,        
    }
    /// <summary>
    /// FAILURE is 0, so an unassigned field or default(RULES_STATUSTYPES) reads as FAILURE, not
    /// NONE.
    /// </summary>
    public enum RULES_STATUSTYPES {
        SUCCESS = 1,
        FAILURE = 0,
        NORULES = 3,
        NONE = 4,
    }
    public enum RULES_TYPEFLAGS {
        ALIAS = 0,
        ACTION_SETRECIPIENT = 1,
        ACTION_ABORTSTEP = 2,
        ACTION_SETVARIABLEVALUE = 3,
        ACTION_ACTIVATESTEP = 4,
        ACTION_EVALUATESTEP = 5,
        ACTION_ABORTINCIDENT = 6,
        ACTION_NOACTION = 7,
        ACTION_NETCODE = 100,
        ACTION_WEBSERVICE = 101,
        ACTION_CUSTOM = 102,
    }

    // Step types
    public enum STEPTYPES {
                BEGIN=   2,
                JUNCTION= 7,
                USER=4,
                END=    3,
                MAPLET= 6,
                NETFLOBOT= 10,
                ACROFLOBOT= 11,
                ASCIIFLOBOT= 12,
                DBFLOBOT= 13,
                EMAILFLOBOT= 14,
                EXCHANGEFLOBOT= 15,
                FILEFLOBOT= 16,
                EXCELFLOBOT= 17,
                WORDFLOBOT= 18,
                WSFLOBOT= 19,
                XMLFLOBOT= 20,
                CUSTOMFLOBOT= 21 
           }
}
