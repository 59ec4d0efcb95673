"""Writes a small ONNX model with the input and outputs of a DBFace face detector, for the tests of
SolvaRio.Faces.Detection.DbFaceDetector and FaceDetector3.exe (the DBFace weights cannot be had
here). Run with Debian's python3 (package python3-onnx):

    /usr/bin/python3 make_dbface_test_model.py OUT.onnx

It is no trained detector but a few fixed operations: its heat map is high where a window of skin
colour (warm and bright pixels) has warmer and brighter pixels above it than below it, as a face
with hair above and a dark collar below has. So it finds the face of the tests' ID card, scores it
highest upright, lower turned sideways or upside down, and finds nothing on a card without a photo.

Input "input": 1x3xHxW, B, G, R planes normalised as DbFaceDetector does ((v / 255 - mean) / std).
Outputs, at a quarter of the input's size: "hm" (the heat map), "pool" (hm max-pooled 3x3),
"tlrb" (the same box for every cell: BOX cells to the left, top, right and bottom of the centre) and
"landmark" (the same upright face's points for every cell).
"""
import sys

import numpy as np
import onnx
from onnx import TensorProto, helper, numpy_helper

WINDOW = 15            # cells (4 pixels each) of the square window of skin, and of the parts above and below
SKIN = 4.0             # weight of the window's share of skin pixels
SLOPE = 2.0            # weight of (warmth + brightness) above the window minus below it...
GATE = (10.0, 0.3)     # ...counted only where the window's skin share passes 0.3 (sigmoid of 10 x excess)
BIAS = -3.0
BOX = [12.0, 20.0, 12.0, 6.0]                  # cells to the left, top, right and bottom edge
LANDMARKS_X = [-5.0, 5.0, 0.0, -4.0, 4.0]      # cells from the centre: eyes, nose, mouth corners
LANDMARKS_Y = [-4.0, -4.0, 2.0, 8.0, 8.0]


def constant(name, values, shape=None):
    array = np.array(values, np.float32)
    return numpy_helper.from_array(array.reshape(shape) if shape else array, name)


def coded(offset):
    """The value that DbFaceDetector decodes to offset: gated exp of 4 x value."""
    size = abs(offset)
    return float(np.sign(offset) * (np.log(size) if size >= np.e else size / np.e) / 4)


def main(path):
    half = WINDOW // 2
    # Per pixel, over planes B, G, R: three sigmoid arguments whose product marks skin
    # (0.3 < R - B < 1.3 and mean > 0.6), and warmth (R - B) plus brightness (mean).
    skin_terms = [[-10, 0, 10], [10, 0, -10], [10 / 3, 10 / 3, 10 / 3]]
    shade = [[-1 + 1 / 3, 1 / 3, 1 + 1 / 3]]
    constants = [
        constant("skin_w", skin_terms, (3, 3, 1, 1)), constant("skin_b", [-3, 13, -6]),
        constant("shade_w", shade, (1, 3, 1, 1)),
        constant("gate_scale", GATE[0]), constant("gate_shift", GATE[1]),
        constant("skin_weight", SKIN), constant("slope", SLOPE), constant("bias", BIAS),
        constant("box", BOX, (1, 4, 1, 1)),
        constant("landmark_code", [coded(v) for v in LANDMARKS_X + LANDMARKS_Y], (1, 10, 1, 1)),
        constant("zero", 0.0),
    ]
    cells = dict(kernel_shape=[4, 4], strides=[4, 4])
    window = dict(count_include_pad=0)
    nodes = [
        helper.make_node("Conv", ["input", "skin_w", "skin_b"], ["skin_terms"]),
        helper.make_node("Sigmoid", ["skin_terms"], ["skin_parts"]),
        helper.make_node("ReduceProd", ["skin_parts"], ["skin"], axes=[1], keepdims=1),
        helper.make_node("AveragePool", ["skin"], ["skin_cells"], **cells),
        helper.make_node("Conv", ["input", "shade_w"], ["shade"]),
        helper.make_node("AveragePool", ["shade"], ["shade_cells"], **cells),
        # Means over the window, the window and what lies above it, and the window and below it.
        helper.make_node("AveragePool", ["skin_cells"], ["skin_share"], kernel_shape=[WINDOW, WINDOW],
                         pads=[half] * 4, **window),
        helper.make_node("AveragePool", ["shade_cells"], ["above"], kernel_shape=[WINDOW + 1, WINDOW],
                         pads=[WINDOW, half, 0, half], **window),
        helper.make_node("AveragePool", ["shade_cells"], ["below"], kernel_shape=[WINDOW + 1, WINDOW],
                         pads=[0, half, WINDOW, half], **window),
        helper.make_node("Sub", ["above", "below"], ["slant"]),
        helper.make_node("Sub", ["skin_share", "gate_shift"], ["excess"]),
        helper.make_node("Mul", ["excess", "gate_scale"], ["gate_arg"]),
        helper.make_node("Sigmoid", ["gate_arg"], ["gate"]),
        helper.make_node("Mul", ["slant", "gate"], ["gated"]),
        helper.make_node("Mul", ["gated", "slope"], ["slant_term"]),
        helper.make_node("Mul", ["skin_share", "skin_weight"], ["skin_term"]),
        helper.make_node("Add", ["slant_term", "skin_term"], ["sum"]),
        helper.make_node("Add", ["sum", "bias"], ["logit"]),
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
