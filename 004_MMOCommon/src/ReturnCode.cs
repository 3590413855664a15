/*
 * Integer result codes: Ok is 0 and Fatal is 1. Then one block runs from 0x33 to 0x39 and another
 * from 0x65 to 0x68, with gaps between.
 */
namespace MMO.Common
{
    public enum ReturnCode: int
    {
        Ok = 0x0,

        Fatal = 0x1,
	
		ParameterOutOfRange = 0x33,

        OperationNotSupported = 0x34,

        InvalidOperationParameter = 0x35,

        InvalidOperation = 0x36,

        ItemAccessDenied = 0x37,

        InterestAreaNotFound = 0x38,

        InterestAreaAlreadyExists = 0x39,

        WorldAlreadyExists = 0x65,

        WorldNotFound = 0x66,

        ItemAlreadyExists = 0x67,

        ItemNotFound = 0x68,
    }
}
