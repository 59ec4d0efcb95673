/*
 * Disposable buffer contract exposing span, memory and length, with Resize taking a keep-data
 * flag.
 */
using System;

namespace SolvaRio.Authentication.SDK.Memory
{
    internal interface IMemory<T> : IDisposable
    {
        void Resize(int size, bool isKeepData = true); 
        Span<T> Span { get; } 
        Memory<T> Memory { get; }
        int Length { get; }
    }
}
