"""Writes a small ONNX model with the inputs and outputs of a DBFace face detector, for the tests of
SolvaRio.Faces.Detection.DbFaceDetector and FaceDetector3.exe (the real DBFace weights cannot be
had here). Run with Debian's python3 (package python3-onnx): /usr/bin/python3 this.py OUT.onnx

The model is no face detector: its heat map marks warm-coloured regions (red above blue) that are
brighter above than below, as the ID-card photo of the tests is (light background, face and hair
over a dark collar and an orange suit). So it finds that photo on the card, scores it highest upright
(the vertical brightness term turns negative upside down and vanishes sideways), and finds nothing
on a plain card. Input "input" 1x3xHxW (B, G, R planes, normalised as DbFaceDetector does); outputs
at a quarter of the size: "hm", "pool" (hm max-pooled 3x3), "tlrb" and "landmark" (constants:
every detection gets the same box and an upright face's landmarks).
"""
import sys

import numpy as np
import onnx
from onnx import TensorProto, helper, numpy_helper

WINDOW = 41          # cells (4 pixels each) of the square window the heat map looks through
WARMTH = 1.2         # weight of the window's mean warmth (normalised R - B)
SLOPE = 1.5          # weight of the window's upper-half brightness minus its lower half
BIAS = -1.0          # added before the sigmoid
BOX = [14.0, 18.0, 14.0, 16.0]   # cells from the centre to the left, top, right and bottom edge


def main(path):
    # Per-pixel features: warmth = R - B and brightness = mean of B, G, R.
    features = np.array([[-1, 0, 1], [1 / 3, 1 / 3, 1 / 3]], np.float32).reshape(2, 3, 1, 1)
    half = WINDOW // 2
    window = np.zeros((1, 2, WINDOW, WINDOW), np.float32)
    window[0, 0] = WARMTH / WINDOW ** 2
    window[0, 1, :half] = SLOPE / (half * WINDOW)
    window[0, 1, half + 1:] = -SLOPE / (half * WINDOW)
    # Landmark offsets in cells, stored as DbFaceDetector decodes them: value = ln(offset) / 4
    # for |offset| >= e, offset / (4e) below that (the gated exponent), negative for negative.
    def code(offset):
        return np.sign(offset) * (np.log(abs(offset)) if abs(offset) >= np.e else abs(offset) / np.e) / 4
    xs, ys = [-5, 5, 0, -4, 4], [-4, -4, 2, 8, 8]
    landmark = np.array([code(v) for v in xs + ys], np.float32).reshape(1, 10, 1, 1)

    constants = [
        numpy_helper.from_array(features, "features"),
        numpy_helper.from_array(window, "window"),
        numpy_helper.from_array(np.array([BIAS], np.float32), "bias"),
        numpy_helper.from_array(np.array(BOX, np.float32).reshape(1, 4, 1, 1), "box"),
        numpy_helper.from_array(landmark, "landmark_code"),
        numpy_helper.from_array(np.array(0, np.float32), "zero"),
    ]
    nodes = [
        helper.make_node("Conv", ["input", "features"], ["pixel_features"]),
        helper.make_node("AveragePool", ["pixel_features"], ["cells"], kernel_shape=[4, 4], strides=[4, 4]),
        helper.make_node("Conv", ["cells", "window", "bias"], ["logit"], pads=[half] * 4),
        helper.make_node("Sigmoid", ["logit"], ["hm"]),
        helper.make_node("MaxPool", ["hm"], ["pool"], kernel_shape=[3, 3], pads=[1, 1, 1, 1]),
        helper.make_node("Mul", ["hm", "zero"], ["zeros"]),
        helper.make_node("Add", ["zeros", "box"], ["tlrb"]),
        helper.make_node("Add", ["zeros", "landmark_code"], ["landmark"]),
    ]
    outputs = {"hm": 1, "pool": 1, "tlrb": 4, "landmark": 10}
    graph = helper.make_graph(
        nodes, "dbface_test",
        [helper.make_tensor_value_info("input", TensorProto.FLOAT, [1, 3, "height", "width"])],
        [helper.make_tensor_value_info(name, TensorProto.FLOAT, [1, channels, "cells_y", "cells_x"])
         for name, channels in outputs.items()],
        constants)
    model = helper.make_model(graph, opset_imports=[helper.make_opsetid("", 13)])
    model.ir_version = 7
    onnx.checker.check_model(model)
    onnx.save(model, path)


if __name__ == "__main__":
    main(sys.argv[1])
