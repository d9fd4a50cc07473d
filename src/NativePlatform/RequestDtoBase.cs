/*
 * Empty base for the objects placed under the "data" key of a request body.
 */
namespace NativePlatform
{
    public abstract class RequestDtoBase
    {
    }
}
