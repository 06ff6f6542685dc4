/*
 * Renders one frame of the demo. It picks a camera from a chain of TimeFrame segments, draws the
 * background and the active scene models into a multisampled offscreen surface, copies that
 * surface into a texture, and draws the texture to the back buffer through a radial-blur pixel
 * shader. After presenting, it updates the beat counter and pulse flag from the frame index, then
 * recomputes the frame index from the stopwatch, so each frame reads the beat and time values left
 * by the one before. State shared with Run lives in Demo's fields: models, shaders, render
 * targets, the Conway grid and the blur decay.
 */
using System;
using System.Drawing;
using System.Linq;
using Zallelin.Effect.Conway;
using Zallelin.Loader.Px;
using Zallelin.Models;
using Zallelin.Models.PhageBricks;
using Zallelin.Tool.DemoEngine;
using SlimDX;
using SlimDX.Direct3D9;
using SlimDX.Windows;

using Camera = Zallelin.Tool.DemoEngine.Camera;
using Vertex = Zallelin.Models.PhageBricks.Vertex;

namespace Zallelin.Demo.Phage
{
	public partial class Demo
	{
		private void RenderFrame()
		{
		    GC.Collect();

		    TimeFrame.LastTime = 0.0;

		    // The segments are rebuilt on every call. Each Lerp is tested below against thresholds
		    // near 0 and 1 to choose the camera, the models drawn and the blur settings.
		    var t0 = new TimeFrame(5);
			var t = new TimeFrame(18);
			var t1 = new TimeFrame(60.896);
			var t2 = new TimeFrame(90);
			var t3 = new TimeFrame(120);
			var t4 = new TimeFrame(148);
			var t5 = new TimeFrame(180);

			double time = Engine.FrameIndex / 60.0;

			Camera c = new Camera();

			{
				// Worked example: at l = 0.5, theta = π and sin(π/2) = 1, so the orbit is at full
				// radius halfway through t. At l = 0 or 1 the sine is 0.
				float l = Scalar.Clamp((float)t.Lerp, 0, 1);
				float theta = ZallelinMath.Tau * l;

				l = (float)Math.Sin(0.5 * theta);

				// The orbit point is turned by theta and then pulled toward the origin by l, so
				// the camera starts and ends on the fixed offset added below.
				Vector3 pos = new Vector3(0, -32, 32).RotZ(theta);

				pos = Vector3.Lerp(Vector3.Zero, pos, l);

				// This offset centres the shot on the middle of the life model's depth, at height
				// 1.
				pos += new Vector3(0, life.Depth / 2, 1);

				Camera c0 = new Camera
				{
					Pos = pos,
					At = new Vector3(0, life.Depth / 2 + 5, 1),
					Up = Vector3.UnitZ,
					Roll = (float)Math.Sin(theta)
				};

				// wt is not clamped. At 0, c1 looks straight down Y from the life model's middle.
				// At 1, its position takes the tunnel curve's Y and its target is a point on the
				// curve.
				float wt = (float)t1.Lerp;

				float p0 = life.Depth / 2;
				float p1 = life.Depth / 2 + catwalk.Depth;

				Vector3 c1pos = new Vector3(0, p0, 1);
				Vector3 c1posCurve = new Vector3(0, (tunnel.MainCurve(p0 + p1)).Y, 1);

				Vector3 c1at = new Vector3(0, p0 + p1 + 5, 1);
				Vector3 c1atCurve = tunnel.MainCurve(p0 + p1 + 5);

				Camera c1 = new Camera
				{
					Pos = Vector3.Lerp(c1pos, c1posCurve, wt),
					At = Vector3.Lerp(c1at, c1atCurve, wt),
					Up = Vector3.UnitZ
				};

				// tw1 flies along the tunnel's MainCurve and aims 5 units further along the curve.
				// A lerp above 1 continues past the tunnel's end.
				Func<float, Camera> tw1 = lerp =>
				{
					float airStart = life.Depth + catwalk.Depth;
					float airDepth = tunnel.Depth;
					float airNow = airStart + ZallelinMath.Lerp(0, airDepth, lerp);

					Vector3 airPos = tunnel.MainCurve(airNow);
					Vector3 at = tunnel.MainCurve(airNow + 5);

					// Roll stays within ±2 radians and swings through four full sine periods as
					// lerp goes from 0 to 1.
					float roll = (float)(2 * Math.Sin(Math.PI * 8 * lerp));
				    roll %= ZallelinMath.Tau;

					return new Camera
					{
						Pos = airPos,
						At = at,
						Roll = roll,
						Up = Vector3.UnitZ
					};
				};

				// c2 rides down catwalk2 at height 1 and looks 100 units ahead.
				Func<float, Camera> c2 = lerp =>
				{
					float c0pos = life.Depth + catwalk.Depth + tunnel.Depth;
					float c0dist = catwalk2.Depth;
					float c0posNow = c0pos + ZallelinMath.Lerp(0, c0dist, lerp);

					// Over the segment this is five full turns. For example, lerp 0.15 gives 1.5π.
					float angle = (float)(Math.PI * 10 * lerp);
				    angle %= ZallelinMath.Tau;
					return new Camera
					{
						Pos = new Vector3(0, c0posNow, 1),
						At = new Vector3(0, (c0posNow) + 100, 1),
						Roll = angle,
						Up = Vector3.UnitZ
					};
				};

				// c3 circles the centre of life2, taken through life2's world matrix, making two
				// turns over lerp 0..1.
				Func<float, Camera> c3 = lerp =>
				{
					float angle = (float)(Math.PI * 4 * lerp);

					var p = Vector3.TransformCoordinate(new Vector3(0, life2.Depth / 2, 0), life2.Matrix);

					// The distance swings between 8 and 24, and the height 2 + zoom/4 follows it.
					float zoom = 16 + 8 * (float)Math.Sin(20 * lerp);

					return new Camera
					{
						At = p,
						Pos = p + new Vector3(0, -zoom, 2 + zoom / 4).RotZ(angle),
						Up = Vector3.UnitZ
					};
				};

				// The first segment whose Lerp is still below 1 wins, so the segments must stay in
				// this order.
				if (t.Lerp < 1)
				{
					c = Camera.CosLerp(c0, c1, 0);
				}
				else if (t1.Lerp < 1)
				{
					c = c1;
				}
				else if (t2.Lerp < 1)
				{
					c = tw1((float)t2.Lerp);
					c.Pitch += tunnelPulse;

				}
				else if (t3.Lerp < 1)
				{
					float lerp = (float)t3.Lerp;
					// tw1(1 + lerp) starts exactly where the t2 camera, tw1(1), ended, so the
					// blend into c2 has no jump.
					Camera c0l = tw1(1 + lerp);
					Camera c2l = c2(lerp);
					// At lerp 1 this is c3(0), the same camera t4 starts with.
					Camera c3f = c3(lerp - 1);

					if (lerp < 0.1)
					{
						c = Camera.CosLerp(c0l, c2l, lerp / 0.1f);
					}
					else if (lerp < 0.9)
					{
						c = c2l;
					}
					else
					{
						// At lerp 0.95 the weight is 10 × 0.05 = 0.5, halfway between c2 and c3.
						c = Camera.CosLerp(c2l, c3f, 10 * (lerp - 0.9f));
					}
				}
				else if (t4.Lerp < 1)
				{
					c = c3((float)t4.Lerp);
				}
				else
				{
					// Once t4 has run out, the form is closed at the end of this frame.
					exit = true; 
				}

				Engine.Instance.MainViewMatrix = c.CreateMatrix();
			}

			Device device = Engine.Device;

			// The whole scene is drawn into renderSurface, not the back buffer. It reaches the
			// screen only through the radial pass below.
			device.BeginScene();
			device.SetRenderTarget(0, renderSurface);
			device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.White, 1.0f, 0);

			// The near plane works out to 1.0 and the far plane to 100.
			Engine.Instance.MainProjectionMatrix = Matrix.PerspectiveFovRH((float)Math.PI / 4, aspect, .1f + 0.9f, 100f);

		    float xPos = -0.2f;
		    float yPos = -0.2f;

			// The background's rotation grows by 0.01 radians per rendered frame, so its speed
			// follows the frame rate.
			tempRot += (float)(1.0 * 0.01);

			// Order matters: translate, then stretch X by aspect, then rotate by the accumulated
			// angle.
			bgPlane.TransformTexture(Matrix.Translation(xPos, yPos, 0) * Matrix.Scaling(aspect, 1, 1) * Matrix.RotationZ(tempRot) *Matrix.Scaling(1, 1, 1));
			{
			    device.SetTransform(TransformState.World, Matrix.Identity);
                device.SetTransform(TransformState.View, Matrix.Identity);
                device.SetTransform(TransformState.Projection, Matrix.Translation(0, 0, 1));

			    // With depth testing off, the background neither hides nor is hidden by depth, and
			    // the scene draws over it.
			    device.SetRenderState(RenderState.ZEnable, false);

                bgPlane.Render();

                device.SetRenderState(RenderState.ZEnable, true);

			    // The camera's view and projection are restored for the 3D models after the
			    // screen-space background pass.
			    device.SetTransform(TransformState.World, Matrix.Identity);
                device.SetTransform(TransformState.View, Engine.Instance.MainViewMatrix);
                device.SetTransform(TransformState.Projection, Engine.Instance.MainProjectionMatrix);

				// The life model stays visible only until t1 is a fifth done.
				if (t1.Lerp < 0.2)
				{
					device.SetRenderState(RenderState.AntialiasedLineEnable, false);
					device.SetRenderState(RenderState.AlphaBlendEnable, false);

					device.SetRenderState(RenderState.ZEnable, true);
					device.SetRenderState(RenderState.ZWriteEnable, true);
					
					device.SetRenderState(RenderState.Lighting, false);

					device.SetRenderState(RenderState.FillMode, FillMode.Solid);
					device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
					
					life.DrawPrimitivesFromVertexBuffer(device);
				}

				if (-0.1 < t1.Lerp && t1.Lerp < 1)
				{
					device.SetTransform(TransformState.World, catwalk.Matrix);

					device.SetRenderState(RenderState.AntialiasedLineEnable, false);
					device.SetRenderState(RenderState.AlphaBlendEnable, false);

					device.SetRenderState(RenderState.ZEnable, true);

					device.SetRenderState(RenderState.Lighting, false);

					device.SetRenderState(RenderState.FillMode, FillMode.Solid);
					device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

					catwalk.DrawPrimitivesFromVertexBuffer(device);
				}

				#region Tempo dependent things
				{
					// Particles use additive blending (One/One) with depth off, so overlapping
					// sprites brighten instead of hiding each other.
					if (-0.1 < t1.Lerp && t1.Lerp < 1)
					{
						#region Particles
						device.SetRenderState(RenderState.Lighting, false);
						device.SetRenderState(RenderState.ZWriteEnable, false);
						device.SetRenderState(RenderState.ZEnable, false);
						device.SetRenderState(RenderState.SourceBlend, Blend.One);
						device.SetRenderState(RenderState.DestinationBlend, Blend.One);
						device.SetRenderState(RenderState.AlphaBlendEnable, true);
						device.SetRenderState(RenderState.PointSpriteEnable, true);
						device.SetRenderState(RenderState.PointScaleEnable, false);

						device.SetTexture(0, particleTexture);
						device.VertexShader = particleShader;
						for (int i = 0; i < particles.Length; i++)
						{
							float z = c.Y+15;
							float p = particles[i].Matrix.M42;
							float s = Math.Abs(p - z);

							// Worked example: s = 2 gives r = 1. s = 12 gives sin(1)^4 ≈ 0.50, so
							// r ≈ 0.50. The minimum, 0, falls near s ≈ 17.7. s ≥ 22 clamps to
							// sin(2)^4 ≈ 0.68, so r ≈ 0.32.
							float r = s / 10;
							r -= 0.2f;
							r = Scalar.Clamp(r, 0, 2);
							r = (float)Math.Sin(r);
							r *= r;
							r *= r;
							r = 1 - r;

							var mvp1 = particles[i].Matrix * Engine.MainViewMatrix * Engine.MainProjectionMatrix;

							// The second matrix adds a turn about Y that grows with z. Each matrix
							// fills four constant registers, hence slots 0 and 4.
							var mvp2 = Matrix.RotationY(0.1f * z) * particles[i].Matrix * Engine.MainViewMatrix * Engine.MainProjectionMatrix;

							device.SetVertexShaderConstant(0, mvp1);
							device.SetVertexShaderConstant(4, mvp2);

							// The fade value r goes to register 8, in its x component.
							device.SetVertexShaderConstant(8, new float[] { r, 0, 0, 0 });

							device.SetTransform(TransformState.World, particles[i].Matrix);
							device.SetTransform(TransformState.View, Engine.MainViewMatrix);
							device.SetTransform(TransformState.Projection, Engine.MainProjectionMatrix);

							particles[i].DrawPrimitivesFromVertexBuffer(device);
						}
						// The standard alpha-blend state is restored so the passes that follow
						// start from normal blending and depth writes.
						device.VertexShader = null;
						device.SetTexture(0, null);
						device.SetRenderState(RenderState.AlphaBlendEnable, false);
						device.SetRenderState(RenderState.ZWriteEnable, true);
						device.SetRenderState(RenderState.ZEnable, true);
						device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
						device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha); 
						#endregion
					}

					// The tunnel is drawn from just before t1 until t2 ends.
					if (-0.1 < t1.Lerp && t2.Lerp < 1)
					{
						device.SetTransform(TransformState.World, tunnel.Matrix);

						device.SetRenderState(RenderState.AntialiasedLineEnable, false);
						device.SetRenderState(RenderState.AlphaBlendEnable, false);

						device.SetRenderState(RenderState.ZEnable, true);

						device.SetRenderState(RenderState.Lighting, false);

						device.SetRenderState(RenderState.FillMode, FillMode.Solid);
						device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

						tunnel.DrawPrimitivesFromVertexBuffer(device);
					}

					if (-0.1 < t3.Lerp && t3.Lerp < 1.1)
					{
						#region Sun
						device.SetRenderState(RenderState.Lighting, false);
						device.SetRenderState(RenderState.ZWriteEnable, false);
						device.SetRenderState(RenderState.ZEnable, false);
						device.SetRenderState(RenderState.SourceBlend, Blend.One);
						device.SetRenderState(RenderState.DestinationBlend, Blend.One);
						device.SetRenderState(RenderState.AlphaBlendEnable, true);
						device.SetRenderState(RenderState.PointSpriteEnable, true);
						device.SetRenderState(RenderState.PointScaleEnable, false);
						device.SetRenderState(RenderState.PointScaleA, 40.0f);

						device.SetTexture(0, particleTexture);
						device.VertexShader = particleShader;

						// The sun is rebuilt every frame, 50 units past c.Y, and flattened to 80 ×
						// 1 × 5.
						float z = c.Y + 50;

						sun.Matrix = Matrix.Scaling(80, 1, 5) * Matrix.Translation(0, z, 0);
						Matrix mm = sun.Matrix;
						Matrix mmm = sun.Matrix * Engine.MainViewMatrix * Engine.MainProjectionMatrix;

						// The same matrix goes in both slots, so the shader's two transforms agree
						// for the sun.
						device.SetVertexShaderConstant(0, mmm);
						device.SetVertexShaderConstant(4, mmm);

						device.SetVertexShaderConstant(8, new[] { 0.8f, 0, 0, 0 });

						device.SetTransform(TransformState.World, mm);
						sun.DrawPrimitivesFromVertexBuffer(device);

						device.VertexShader = null;

						// The starfield is drawn with the vertex shader cleared, so it goes
						// through the fixed-function transforms set here.
						device.SetTransform(TransformState.World, starfield.Matrix);
						device.SetTransform(TransformState.View, Engine.MainViewMatrix);
						device.SetTransform(TransformState.Projection, Engine.MainProjectionMatrix);

						starfield.DrawPrimitivesFromVertexBuffer(device);
						device.VertexShader = null;
						device.SetTexture(0, null);
						device.SetRenderState(RenderState.AlphaBlendEnable, false);
						device.SetRenderState(RenderState.ZWriteEnable, true);
						device.SetRenderState(RenderState.ZEnable, true);
						device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
						device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha); 
						#endregion
					}

					// life2 appears shortly before t4 begins.
					if (-0.3 < t4.Lerp)
					{
						// The grid advances on every frame of each fourth beat. At 268 bpm a beat
						// lasts about 13.4 frames.
						if (conway.Lerp != 0 || beatLerp % 4 == 3)
						{
							conway.Tick();

							// Each cell's GetRot value is written to the red channel of the float
							// table texture.
							lifeTable.Fill((p, d) => new Color4(conway.GetRot(p), 0, .5f, .5f));
						}

						float wt = (float)t4.Lerp;

						// The yaw makes four full turns over t4.
						float theta = (float)(Math.PI * 8 * wt);

						var mvp1 = Matrix.RotationYawPitchRoll(theta, 0, 0);

						device.SetVertexShaderConstant(4, mvp1);

						// Sampler 257 is Direct3D 9's first vertex-texture sampler, so flipShader
						// reads the grid in the vertex stage.
						device.SetTexture(257, lifeTable);

						device.SetTransform(TransformState.World, life2.Matrix);
						device.VertexShader = flipShader;
						device.SetVertexShaderConstant(0, life2.Matrix * Engine.MainViewMatrix * Engine.MainProjectionMatrix);

						device.SetRenderState(RenderState.AntialiasedLineEnable, false);
						device.SetRenderState(RenderState.AlphaBlendEnable, false);

						device.SetRenderState(RenderState.ZEnable, true);

						device.SetRenderState(RenderState.Lighting, false);

						device.SetRenderState(RenderState.FillMode, FillMode.Solid);
						device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

						life2.DrawPrimitivesFromVertexBuffer(device);

						device.VertexShader = null;
					} 
					#endregion
				}
			}

			{
				// The copy resolves the multisampled surface into renderTexture at the same size,
				// so the radial pass can sample it.
				var myRect = new Rectangle(0, 0, size.Width, size.Height);

                var myRect2 = new Rectangle(0, 0, size.Width, size.Height);

				device.StretchRectangle(renderSurface, myRect, renderTexture.GetSurfaceLevel(0), myRect2, TextureFilter.None);
			}

			{
				device.SetTransform(TransformState.World, Matrix.Identity);
				device.SetTransform(TransformState.View, Matrix.Identity);
				device.SetTransform(TransformState.Projection, Matrix.Identity);

				// The final pass writes to the back buffer with identity transforms, so the
				// plane's −1..1 corners cover the screen.
				device.SetRenderTarget(0, device.GetBackBuffer(0, 0));

				#region Radial
				{

					// These are beat numbers on which the blur is pushed back up to 0.99. They are
					// checked only for beats 400–537.
					var beats = new[]
					{
                        400, // verse 1

                        412,
                        414,
                        416,
                        424,
                        432,

                        442,
                        448,

                        464, // verse 2

                        476,
                        478,
                        480,
                        488,
                        496,

                        506,
                        512,

                        524, // verse 3
                        528
					};

					float blurSize = 0.1f;

                    Vector2 blurCenter = new Vector2(0.5f, 0.5f);

					// radialBlurDecay is a field, so any branch that does not set it keeps the
					// previous frame's value.
					if (t1.Lerp < 0.0)
					{
                        radialBlurDecay = 0.95f;
                        blurCenter = new Vector2(0.5f, 0.9f);
					}
					else if (t1.Lerp < 1.0)
					{
						radialBlurDecay = 0.9f;
                        blurCenter = new Vector2(0.5f, 0.9f);
					}
					else if (beatLerp < 400)
					{
						if (t2.Lerp < 1)
						{
							radialBlurDecay = 0.99f;
                            blurCenter = new Vector2(0.5f, 0.5f);

							blurSize = .2f;
						}
						else
						{
							radialBlurDecay = 0.85f;
						}
					}
					else if (beatLerp < 538)
					{
						if (_beatPulse && beats.Contains(beatLerp))
						{
							radialBlurDecay = 0.99f;
						}
						else
						{
							// Between listed beats the decay fades each frame. Sixty frames after
							// a pulse it is 0.99 × 0.999^60 ≈ 0.93.
							radialBlurDecay *= 0.999f;
						}
					}
					else
					{
						radialBlurDecay = 0.91f;
						blurCenter = new Vector2(0.5f, 1.0f);
					}

					// Decay, size and centre go to pixel-shader registers 0–2, each in its leading
					// components.
					device.SetPixelShaderConstant(0, new[] { new Vector4(radialBlurDecay, 0, 0, 0) });
					device.SetPixelShaderConstant(1, new[] { new Vector4(blurSize, 0, 0, 0) });
					device.SetPixelShaderConstant(2, new[] { new Vector4(blurCenter.X, blurCenter.Y, 0f, 0) });

					device.PixelShader = radialShader;
					renderPlane.Render();
					device.PixelShader = null;
				}
				#endregion
			}

			device.EndScene();

			// Worked example: with bpf ≈ 0.0744 and bpfOffset 0, frame 5376 gives floor(400.2) =
			// beat 400.
			int newLerp = (int)Math.Floor(Engine.FrameIndex * bpf + bpfOffset);

			// The pulse is true only on the frame where the beat number increases. It is computed
			// after drawing, so the radial pass sees it one frame later.
			_beatPulse = newLerp > beatLerp;

			beatLerp = newLerp;

			device.Present();

			// The frame index follows the stopwatch rather than counting calls, so slow frames
			// skip indices. For example, 1.5 s elapsed with frameOffset 0 gives index 90.
			double seconds = w.Elapsed.TotalSeconds + frameOffset / 60.0;

		    Engine.FrameIndex = (int) (60*seconds);

			if (!useFullScreen)
			{
                // DateTime ticks are 100 ns, so 1e7 ticks is one second. The title shows real time
                // next to the frame-quantized time.
                DateTime te2 = new DateTime((long)((1e7 * Engine.FrameIndex / 60)));

				MainForm.Text = new DateTime((long)(1e7 * seconds)).ToString("mm:ss.fff") + " || " + te2.ToString("mm:ss.fff");
            }

			// Closing the form ends MessagePump.Run in Run.
			if (exit == true)
			{
				MainForm.Close();
			}
		}
	}
}
