/*
 * MediatR request and response contracts, both carrying a RequestId that pairs replies with
 * requests.
 */
using System;
using MediatR;

namespace SolvaRio.Authentication.SDK.Communication
{
    public interface IRequest<TResponse> : MediatR.IRequest<TResponse> where TResponse : IResponse
    {
        Guid RequestId { get; set; }
    }

    public interface IResponse
    {
        Guid RequestId { get; set; }
    }
}
