/*
 * Carries one face image as raw bytes, tagged with its request Guid.
 */
using System;

namespace SolvaRio.Authentication.Faces
{
    [Serializable]
    public class FaceRequest
    {
        public Guid Id { get; set; }
        public byte[] Face { get; set; }
    }
}
