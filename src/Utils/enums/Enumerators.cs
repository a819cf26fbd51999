/*
 * Defines startup choices: whether to connect, and single or multi mode.
 */
namespace GrowLight_SW_Multi.Utils.enums
{
    public enum StartConnect
    {
        CONNECT,
        NOT_CONNECT
    }

    public enum StartMode
    {
        SINGLE, MULTI
    }

}
