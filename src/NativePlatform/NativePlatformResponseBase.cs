/*
 * Common base for native platform responses that limits their DTO to this namespace's
 * ResponseDtoBase.
 */
using TalsaRa;
using UnityEngine;

namespace NativePlatform
{
    public abstract class NativePlatformResponseBase<TResponseDto> : ResponseParameterBase<TResponseDto>
        where TResponseDto : ResponseDtoBase
    {
    }
}
