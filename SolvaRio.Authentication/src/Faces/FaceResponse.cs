/*
 * Returns face analysis for one request: the face cropped from the document, pitch, roll and yaw,
 * four expression scores, and the operation status, message and exceptions. Its only constructor
 * needs the request Guid.
 */
using System;
using System.Collections.Generic;

namespace SolvaRio.Authentication.Faces {
    public class FaceResponse {

        public FaceResponse(Guid id) {
            this.Id = id;
        }

        public Guid Id { get; set; }
        public byte[] DocumentCropFace { get; set; }
        public float Pitch { get; set; }
        public float Roll { get; set; }
        public float Yaw { get; set; }
        public float Happy { get; set; }
        public float Neutral { get; set; }
        public float Angry { get; set; }
        public float Surprise { get; set; }
        public OperationStatus OperationStatus { get; set; }
        public string Message { get; set; }
        public List<Exception> Exceptions { get; set; }
    }
}
