#!/usr/bin/env python3
"""Stand-in for the game's compiled effect Effects/Shaders.xnb.

MonoGame's effect compiler (mgfxc) needs Wine and Windows' d3dcompiler, which
these machines cannot run, so the build calls this script instead. It writes
the effect in MonoGame's compiled effect format for OpenGL (MGFX version 10,
as read by Effect.ReadEffect of MonoGame 3.8.3) inside an XNB file:
technique "Color" with pass "White" (the sprite drawn pure white, keeping its
alpha) and pass "Frame" (the texture's colour multiplied by the float3
parameter "colorTint"). Both passes only set a pixel shader, so they run with
SpriteBatch's own vertex shader; the GLSL uses the names that shader binds.

Usage: Shaders.py <output .xnb file>
"""
import struct
import sys

HEADER = """#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;
"""

WHITE = HEADER + """void main()
{
	gl_FragColor = vec4(1.0, 1.0, 1.0, texture2D(ps_s0, vTexCoord0.xy).a * vFrontColor.a);
}
"""

FRAME = HEADER + """uniform vec4 ps_uniforms_vec4[1];
void main()
{
	vec4 color = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
	gl_FragColor = vec4(color.rgb * ps_uniforms_vec4[0].xyz, color.a);
}
"""


def varint(n):
    out = b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80])
        n >>= 7
    return out + bytes([n])


def string(s):
    data = s.encode("utf-8")
    return varint(len(data)) + data


def i32(n):
    return struct.pack("<i", n)


def pixel_shader(glsl, cbuffers):
    code = glsl.encode("ascii")
    return (b"\0" + i32(len(code)) + code  # pixel stage, GLSL source
            + b"\0"  # samplers: ps_s0 keeps texture unit 0, where SpriteBatch binds
            + bytes([len(cbuffers)] + cbuffers)
            + b"\0")  # vertex attributes


def pass_(name, shader):
    # no annotations, no vertex shader, no blend, depth or rasterizer state
    return string(name) + i32(0) + i32(-1) + i32(shader) + b"\0\0\0"


def effect():
    signature = b"MGFX"
    body = (i32(1)  # constant buffers
            + string("ps_uniforms_vec4") + struct.pack("<h", 16)
            + i32(1) + i32(0) + struct.pack("<H", 0)  # parameter 0 at offset 0
            + i32(2) + pixel_shader(WHITE, []) + pixel_shader(FRAME, [0])
            + i32(1)  # parameters
            + bytes([1, 3])  # class Vector, type Single
            + string("colorTint") + string("") + i32(0)  # semantic, annotations
            + bytes([1, 3]) + i32(0) + i32(0)  # 1 row, 3 columns, no elements or members
            + struct.pack("<3f", 1, 1, 1)
            + i32(1) + string("Color") + i32(0)  # technique, annotations
            + i32(2) + pass_("White", 0) + pass_("Frame", 1)
            + signature)
    key = sum(body) & 0x7FFFFFFF
    return signature + bytes([10, 0]) + i32(key) + body  # version 10, OpenGL profile


def xnb(data):
    content = (varint(1) + string("Microsoft.Xna.Framework.Content.EffectReader") + i32(0)
               + varint(0) + varint(1) + i32(len(data)) + data)
    return b"XNBd" + bytes([5, 0]) + i32(10 + len(content)) + content


if __name__ == "__main__":
    with open(sys.argv[1], "wb") as output:
        output.write(xnb(effect()))
