/*
 * Empty base that ties this namespace's response DTOs to the shared TalsaRa DTO type.
 */
namespace NativePlatform
{
    public abstract class ResponseDtoBase : TalsaRa.ResponseDtoBase
    {
    }
}
