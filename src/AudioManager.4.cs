/*
 * Renders the current strip's notes into a grayscale pixel buffer, saves it as a JPEG file, and
 * then hands the image to a PDF writer, all as one resumable coroutine step function. The first
 * pass sizes the canvas from the strip size and end time, draws per-row frames, arrow and
 * instruction bitmaps, staff lines, beat columns and bar numbers, and then stamps a circle texture
 * for each active note. It then polls the JPEG encoder across resumes in state 2, showing percent
 * progress in the status text, and writes the bytes once encoding finishes. In state 3 it passes
 * file, image and layout values to mt.writpdf and starts its createPDF coroutine, and state 4
 * releases the large buffers and ends. The loop counters sval, pval, hv and nval are fields on mt,
 * so each loop resets them before use.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

public partial class AudioManager : MonoBehaviour
{
	internal sealed partial class l : GenericGenerator<object>
	{
		internal sealed partial class m : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Each yield records the state to resume in; the switch and the state-2 test pick
			/// where execution continues. Any state not matched below, other than 2, runs the full
			/// drawing pass.
			/// </summary>
			public override bool MoveNext()
			{
				bool trueValue = true;
				switch (_state)
				{
					// State 1 is the finished state, so resuming after completion just stops.
					case 1:
						return false;
					case 3:
						// The writer stores its own references to these values, so clearing lo, mp
						// and mo afterwards only drops this enumerator's hold on the pixel buffer,
						// JPEG bytes and encoder.
						mt.writpdf.filenamer = ms;
						mt.writpdf.imagepath = la;
						mt.writpdf.filepath = kz;
						mt.writpdf.imagebytes = mp;
						mt.writpdf.texwidth = ld;
						mt.writpdf.texheight = lj;
						mt.writpdf.stripsize = ky;
						mt.writpdf.numstripsinimage = lc;
						// createPDF runs as a separate coroutine on mt; this enumerator yields
						// right away and does not wait for it.
						mt.StartCoroutine_Auto(mt.writpdf.createPDF());
						lo = null;
						mp = null;
						mo = null;
						return YieldDefault(4);
					case 4:
						// The collection runs only after the references to the large arrays have
						// been dropped in state 3.
						System.GC.Collect();
						YieldDefault(1);
						return false;
				}
				// State 2 skips setup and goes straight to polling the encoder.
				if (_state != 2)
				{
					// Strip size selects the whole layout: size 15 uses a 26-unit row, and every
					// other size uses a 46.5-unit row with its own constants below.
					ky = TouchManager.currentStripSize;
					kz = string.Empty;
					if (mt.touchManager.isMacStore)
					{
						kz = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic) + "/MusicBoxComposer/";
					}
					else
					{
						kz = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
					}
					// Creating the folder here keeps the JPEG write below from failing on a
					// missing directory.
					if (!Directory.Exists(kz))
					{
						Directory.CreateDirectory(kz);
					}
					la = kz + ms + ".jpg";
					// lb is the last time to fit and lc the number of rows (image blocks). The
					// 0.01 floor keeps lc at least 1: an end time of 0 gives -0.25, which is
					// clamped to 0.01, giving one row.
					lb = (float)0;
					lc = 1;
					if (ky == 15)
					{
						// The end time is pulled back by 0.25 and capped by the strip's length; an
						// end of 26.2 becomes 25.95 and still needs one row.
						lb = Mathf.Clamp(mt.getEndTimeRangeClamped() - 0.25f, 0.01f, Mathf.Min(mt.currentStrip.stripLength, (float)260));
						// The divisor is a hair above 26, so an end time of exactly 26 still needs
						// one row, not two. Because lb is clamped to at most 260, lc is never more
						// than 10 (11 for the wider strips, clamped at 465).
						lc = Mathf.CeilToInt(lb / 26.0001f);
					}
					else
					{
						lb = Mathf.Clamp(mt.getEndTimeRangeClamped() - 0.25f, 0.01f, Mathf.Min(mt.currentStrip.stripLength, 465f));
						// A wider row holds 46 units of time (see the note shift below).
						lc = Mathf.CeilToInt(lb / 46.0001f);
					}
					// Size-15 layout: ld is the image width, li each block's height, le and lf the
					// x of the first and last beat column, lg and lh the top and bottom staff y
					// within a block, and lm the pixels per time unit, (2716 - 220) / 26 = 96.
					ld = 2868;
					le = 220;
					lf = 2716;
					lg = 39;
					lh = 208;
					li = 248;
					lj = li * lc;
					lk = 25f;
					ll = (int)((lh - lg) / lk);
					lm = (lf - le) / 26;
					ln = new Vector2();
					if (ky == 20)
					{
						// The wider sizes share width, block height and beat span, and 4464 / 46.5
						// gives the same 96 px per unit; they differ only in staff extents and
						// line count (lg, lh, lk).
						ld = 4762;
						li = 423;
						lj = li * lc;
						le = 220;
						lf = 4684;
						lg = 37;
						lh = 385;
						lk = 34f;
						ll = (int)((lh - lg) / lk);
						lm = (int)((lf - le) / 46.5f);
					}
					else if (ky == 30)
					{
						ld = 4762;
						li = 423;
						lj = li * lc;
						le = 220;
						lf = 4684;
						lg = 37;
						lh = 385;
						lk = 29f;
						ll = (int)((lh - lg) / lk);
						lm = (int)((lf - le) / 46.5f);
					}
					else if (ky == 33)
					{
						// For 33, ll = (382 - 30) / 32 = 11, so the staff lines drawn later run
						// from y 30 to 382.
						ld = 4762;
						li = 423;
						lj = li * lc;
						le = 220;
						lf = 4684;
						lg = 30;
						lh = 382;
						lk = 32f;
						ll = (int)((lh - lg) / lk);
						lm = (int)((lf - le) / 46.5f);
					}
					// One int per pixel, row-major with stride ld; each row block takes li * ld
					// consecutive entries, and block k starts at k * li * ld.
					lo = new int[(ld * lj)];
					// Pixels hold 8-bit gray values, as the texture copies below write .r * 255.
					// The canvas starts at 255, and lines are drawn darker at 200 (lu) and 230
					// (lw).
					lp = 255;
					for (lq = 0; lq < (ld * lj); lq++)
					{
						lo[lq] = lp;
					}
					lr = default(int);
					ls = false;
					// lt is the row length used to drop notes beyond the last row: 26 units for
					// size 15, 46.5 for the wider ones.
					lt = 26.001f;
					if (ky > 15)
					{
						lt = 46.5001f;
					}
					lu = 200;
					lv = 0;
					lw = 230;
					mt.sval = 0;
					// Frame each block in lu: its top and bottom pixel rows, then its left and
					// right pixel columns.
					while (mt.sval < lc)
					{
						mt.pval = 0;
						while (mt.pval < ld)
						{
							lo[mt.pval + mt.sval * (li * ld)] = lu;
							lo[mt.pval + (li - 1) * ld + mt.sval * (li * ld)] = lu;
							mt.pval = mt.pval + 1;
						}
						mt.pval = 0;
						while (mt.pval < li)
						{
							lo[mt.pval * ld + mt.sval * (li * ld)] = lu;
							lo[mt.pval * ld + ld - 1 + mt.sval * (li * ld)] = lu;
							mt.pval = mt.pval + 1;
						}
						mt.sval = mt.sval + 1;
					}
					// lx is the first bar number of the current row, ly the y of the number
					// glyphs, and ma, mb, mc the ones, tens and hundreds digits.
					lx = 1;
					ly = default(int);
					lz = default(int);
					ma = default(int);
					mb = default(int);
					mc = default(int);
					if (ky == 15)
					{
						// Every block gets the same arrow, instructions and grid, drawn at block
						// sval. Bar numbers go into block lc - sval - 1, the reversed order also
						// used for notes, so the first row of time lands in the last block of the
						// buffer.
						mt.sval = 0;
						while (mt.sval < lc)
						{
							// Copy the arrow bitmap's red channel at x 22, y 73 of the block.
							mt.pval = 22;
							while (mt.pval < 22 + mt.arrowForStrip.width)
							{
								mt.hv = 73;
								while (mt.hv < 73 + mt.arrowForStrip.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.arrowForStrip.GetPixel(mt.pval - 22, mt.hv - 73).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							// Right-align the instructions bitmap one pixel in from the right
							// edge, starting at y 1.
							mt.pval = ld - mt.instructions_15.width - 1;
							while (mt.pval < ld - 1)
							{
								mt.hv = 1;
								while (mt.hv < 1 + mt.instructions_15.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.instructions_15.GetPixel(mt.pval - (ld - mt.instructions_15.width - 1), mt.hv - 1).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							mt.pval = 220;
							while (mt.pval < 2717)
							{
								md = 0;
								while (md < 15)
								{
									lo[mt.pval + (40 + md * 12) * ld + mt.sval * (li * ld)] = lw;
									md++;
								}
								mt.pval = mt.pval + 1;
							}
							mt.hv = 0;
							while (mt.hv < 53)
							{
								mt.pval = 40;
								for (; mt.pval < 208; mt.pval = mt.pval + 1)
								{
									if (mt.hv % 4 == 0) lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lu; else lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lw;
								}
								mt.hv = mt.hv + 1;
							}
							// Number every dark line: lz runs lx, lx + 1 and so on, giving 14
							// numbers per row (hv 0 to 52 in steps of 4).
							mt.hv = 0;
							while (mt.hv < 53)
							{
								if (mt.hv % 4 == 0)
								{
									lz = mt.hv / 4 + lx;
									ly = 22;
									// In stripnumbers each digit glyph is 7 px wide and 13 px
									// tall, with digit d starting at x 7 * d; the glyph is placed
									// 2 px right of its line at y ly.
									if (lz < 10)
									{
										mt.pval = 0;
										while (mt.pval < 7)
										{
											mt.nval = 0;
											while (mt.nval < 13)
											{
												lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * lz, mt.nval).r * 255);
												mt.nval = mt.nval + 1;
											}
											mt.pval = mt.pval + 1;
										}
									}
									else
									{
										if (lz < 100)
										{
											// Two digits: for 47, ma = 7 and mb = (47 - 7) / 10 =
											// 4. The tens digit is drawn first and the ones digit
											// 7 px to its right.
											ma = lz % 10;
											mb = (lz - ma) / 10;
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
										}
										else
										{
											if (lz < 1000)
											{
												// Three digits: for 123, ma = 3, mb = 120 / 10 % 10
												// = 2, and mc = (123 - 2 - 3) / 100 = 1 after
												// integer division.
												ma = lz % 10;
												mb = (lz - ma) / 10 % 10;
												mc = (lz - mb - ma) / 100;
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mc, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 14 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
											}
										}
									}
								}
								mt.hv = mt.hv + 1;
							}
							// The next row starts at lx + 13, so its first number repeats this
							// row's last one, since a row's end and the next row's start are the
							// same time.
							lx = (int)(lx + Mathf.Floor(13.25f));
							mt.sval = mt.sval + 1;
						}
					}
					else if (ky == 20)
					{
						mt.sval = 0;
						while (mt.sval < lc)
						{
							// Wider sizes put the arrow lower, at y 157, and right-align
							// instructions_20 with a 5 px margin.
							mt.pval = 22;
							while (mt.pval < 22 + mt.arrowForStrip.width)
							{
								mt.hv = 157;
								while (mt.hv < 157 + mt.arrowForStrip.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.arrowForStrip.GetPixel(mt.pval - 22, mt.hv - 157).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							mt.pval = ld - mt.instructions_20.width - 5;
							while (mt.pval < ld - 5)
							{
								mt.hv = 1;
								while (mt.hv < 1 + mt.instructions_20.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.instructions_20.GetPixel(mt.pval - (ld - mt.instructions_20.width - 5), mt.hv - 1).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							// Size 20 draws 20 staff lines at fixed y from 37 to 385, with gaps of
							// 18 or 19 px.
							mt.pval = 220;
							while (mt.pval < 4684)
							{
								lo[mt.pval + 56 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 74 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 92 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 111 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 129 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 147 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 166 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 184 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 202 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 220 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 239 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 257 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 275 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 293 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 311 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 330 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 348 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 366 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 385 * ld + mt.sval * (li * ld)] = lu;
								lo[mt.pval + 37 * ld + mt.sval * (li * ld)] = lu;
								mt.pval = mt.pval + 1;
							}
							// 94 vertical lines span 220 to 220 + 48 * 93 = 4684. Numbering every
							// fourth gives 24 numbers, and lx advances by 23, so neighbouring rows
							// share an end number.
							mt.hv = 0;
							while (mt.hv < 94)
							{
								mt.pval = 37;
								while (mt.pval < 386)
								{
									if (mt.hv % 4 == 0) lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lu; else lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lw;
									mt.pval = mt.pval + 1;
								}
								mt.hv = mt.hv + 1;
							}
							mt.hv = 0;
							while (mt.hv < 94)
							{
								if (mt.hv % 4 == 0)
								{
									lz = mt.hv / 4 + lx;
									ly = 22;
									if (lz < 10)
									{
										mt.pval = 0;
										while (mt.pval < 7)
										{
											mt.nval = 0;
											while (mt.nval < 13)
											{
												lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * lz, mt.nval).r * 255);
												mt.nval = mt.nval + 1;
											}
											mt.pval = mt.pval + 1;
										}
									}
									else
									{
										if (lz < 100)
										{
											ma = lz % 10;
											mb = (lz - ma) / 10;
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
										}
										else
										{
											if (lz < 1000)
											{
												ma = lz % 10;
												mb = (lz - ma) / 10 % 10;
												mc = (lz - mb - ma) / 100;
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mc, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 14 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
											}
										}
									}
								}
								mt.hv = mt.hv + 1;
							}
							lx = (int)(lx + Mathf.Floor(23.5f));
							mt.sval = mt.sval + 1;
						}
					}
					else if (ky == 30)
					{
						mt.sval = 0;
						while (mt.sval < lc)
						{
							mt.pval = 22;
							while (mt.pval < 22 + mt.arrowForStrip.width)
							{
								mt.hv = 157;
								while (mt.hv < 157 + mt.arrowForStrip.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.arrowForStrip.GetPixel(mt.pval - 22, mt.hv - 157).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							mt.pval = ld - mt.instructions_20.width - 5;
							while (mt.pval < ld - 5)
							{
								mt.hv = 1;
								while (mt.hv < 1 + mt.instructions_20.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.instructions_20.GetPixel(mt.pval - (ld - mt.instructions_20.width - 5), mt.hv - 1).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							mt.pval = 220;
							while (mt.pval < 4684)
							{
								me = 0;
								while (me < 30)
								{
									lo[mt.pval + (37 + me * 12) * ld + mt.sval * (li * ld)] = lu;
									me++;
								}
								mt.pval = mt.pval + 1;
							}
							mt.hv = 0;
							while (mt.hv < 94)
							{
								mt.pval = 37;
								for (; mt.pval < 386; mt.pval = mt.pval + 1)
								{
									if (mt.hv % 4 == 0) lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lu; else lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lw;
								}
								mt.hv = mt.hv + 1;
							}
							mt.hv = 0;
							while (mt.hv < 94)
							{
								if (mt.hv % 4 == 0)
								{
									lz = mt.hv / 4 + lx;
									// ly = lg - 15 puts the numbers above the top staff line; with
									// lg 37 this is 22, the same as sizes 15 and 20.
									ly = lg - 13 - 2;
									if (lz < 10)
									{
										mt.pval = 0;
										while (mt.pval < 7)
										{
											mt.nval = 0;
											while (mt.nval < 13)
											{
												lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * lz, mt.nval).r * 255);
												mt.nval = mt.nval + 1;
											}
											mt.pval = mt.pval + 1;
										}
									}
									else
									{
										if (lz < 100)
										{
											ma = lz % 10;
											mb = (lz - ma) / 10;
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
										}
										else
										{
											if (lz < 1000)
											{
												ma = lz % 10;
												mb = (lz - ma) / 10 % 10;
												mc = (lz - mb - ma) / 100;
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mc, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 14 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
											}
										}
									}
								}
								mt.hv = mt.hv + 1;
							}
							lx = (int)(lx + Mathf.Floor(23.5f));
							mt.sval = mt.sval + 1;
						}
					}
					else if (ky == 33)
					{
						mt.sval = 0;
						while (mt.sval < lc)
						{
							mt.pval = 22;
							while (mt.pval < 22 + mt.arrowForStrip.width)
							{
								mt.hv = 157;
								while (mt.hv < 157 + mt.arrowForStrip.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.arrowForStrip.GetPixel(mt.pval - 22, mt.hv - 157).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							mt.pval = ld - mt.instructions_20.width - 5;
							while (mt.pval < ld - 5)
							{
								mt.hv = 1;
								while (mt.hv < 1 + mt.instructions_20.height)
								{
									lo[mt.pval + mt.hv * ld + mt.sval * (li * ld)] = (int)(mt.instructions_20.GetPixel(mt.pval - (ld - mt.instructions_20.width - 5), mt.hv - 1).r * 255);
									mt.hv = mt.hv + 1;
								}
								mt.pval = mt.pval + 1;
							}
							// Lines sit at lg + mf * ll; mf runs 0 to 32 because lk + 1 is 33.
							mt.pval = 220;
							while (mt.pval < 4684)
							{
								mf = 0;
								while (mf < lk + 1f)
								{
									lo[mt.pval + (lg + mf * ll) * ld + mt.sval * (li * ld)] = lu;
									mf++;
								}
								mt.pval = mt.pval + 1;
							}
							mt.hv = 0;
							while (mt.hv < 94)
							{
								mt.pval = lg;
								for (; mt.pval < lh; mt.pval = mt.pval + 1)
								{
									if (mt.hv % 4 == 0) lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lu; else lo[220 + 48 * mt.hv + mt.pval * ld + mt.sval * (li * ld)] = lw;
								}
								mt.hv = mt.hv + 1;
							}
							mt.hv = 0;
							while (mt.hv < 94)
							{
								if (mt.hv % 4 == 0)
								{
									lz = mt.hv / 4 + lx;
									// With lg 30, the numbers sit at y 15.
									ly = lg - 13 - 2;
									if (lz < 10)
									{
										mt.pval = 0;
										while (mt.pval < 7)
										{
											mt.nval = 0;
											while (mt.nval < 13)
											{
												lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * lz, mt.nval).r * 255);
												mt.nval = mt.nval + 1;
											}
											mt.pval = mt.pval + 1;
										}
									}
									else
									{
										if (lz < 100)
										{
											ma = lz % 10;
											mb = (lz - ma) / 10;
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
											mt.pval = 0;
											while (mt.pval < 7)
											{
												mt.nval = 0;
												while (mt.nval < 13)
												{
													lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
													mt.nval = mt.nval + 1;
												}
												mt.pval = mt.pval + 1;
											}
										}
										else
										{
											if (lz < 1000)
											{
												ma = lz % 10;
												mb = (lz - ma) / 10 % 10;
												mc = (lz - mb - ma) / 100;
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mc, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 7 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * mb, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
												mt.pval = 0;
												while (mt.pval < 7)
												{
													mt.nval = 0;
													while (mt.nval < 13)
													{
														lo[222 + 48 * mt.hv + 14 + (ly + mt.nval) * ld + mt.pval + (lc - mt.sval - 1) * (li * ld)] = (int)(mt.stripnumbers.GetPixel(mt.pval + 7 * ma, mt.nval).r * 255);
														mt.nval = mt.nval + 1;
													}
													mt.pval = mt.pval + 1;
												}
											}
										}
									}
								}
								mt.hv = mt.hv + 1;
							}
							lx = (int)(lx + Mathf.Floor(23.5f));
							mt.sval = mt.sval + 1;
						}
					}
					// Stamp each active note. Deleted notes fall through the empty branch, and
					// inactive ones are skipped.
					mg = (float)0;
					mn = UnityRuntimeServices.GetEnumerator(mt.currentStrip.noteArray);
					while (mn.MoveNext())
					{
						mh = (Note)RuntimeServices.Coerce(mn.Current, typeof(Note));
						if (mh.isDeleted == trueValue)
						{
						}
						else
						{
							if (!mh.isActive)
							{
								continue;
							}
							mi = mh.time;
							UnityRuntimeServices.Update(mn, mh);
							if (ky == 15)
							{
							}
							else
							{
								// Wider rows hold 46.5 units, but the note time is shifted by 0.5
								// for every full 46 units. Time 47 becomes 47.5 and lands 1 unit
								// into row 1, while time 46 stays at 46, at the end of row 0.
								mg = 0.5f * Mathf.FloorToInt(mh.time / 46.0001f);
								UnityRuntimeServices.Update(mn, mh);
								mi += mg;
							}
							// Notes past the last drawn row, or past the strip's length, are
							// skipped; the length is compared with the note's own time, not the
							// shifted one. The 0.001 lets a note exactly on the boundary through.
							if (!(mi <= (lt * (float)lc + 0.001f)))
							{
								continue;
							}
							if (!(mh.time <= mt.currentStrip.stripLength + 0.001f))
							{
								continue;
							}
							// pngNote gives the pitch's y within a block; adding lg moves it onto
							// the staff, and lr * li moves it into its row's block.
							ln.y = mt.pngNote(mh.pitch, ky);
							UnityRuntimeServices.Update(mn, mh);
							ln.y = ln.y + lg;
							// lr counts rows back from the end of the buffer: with lc = 3, a
							// size-15 note at mi 30 is in time row 1 and goes to block 3 - 1 - 1 =
							// 1.
							if (ky == 15)
								lr = lc - Mathf.FloorToInt(mi / 26.0001f) - 1;
							else
								lr = lc - Mathf.FloorToInt(mi / 46.5001f) - 1;

							ln.y = ln.y + lr * li;
							// x is the time left after whole rows, times 96 px, measured from le:
							// mi 30 gives (30 - 26) * 96 + 220 = 604.
							if (ky == 15)
								ln.x = (mi - Mathf.FloorToInt(mi / 26.0001f) * 26) * lm + le;
							else
								ln.x = (mi - Mathf.FloorToInt(mi / 46.5001f) * 46.5f) * lm + le;

							// ls records that at least one drawn note is flagged illegal or sharp.
							if (mh.isIllegal == trueValue)
							{
								ls = true;
							}
							if (mh.isSharpNote == trueValue)
							{
								ls = true;
							}
							// Copy the circle texture so the note point sits 6 px in from the
							// texture's first row and column.
							mj = 0;
							while (mj < mt.circleTex.width)
							{
								mk = 0;
								for (; mk < mt.circleTex.height; mk = mk + 1)
								{
									lo[(int)(ln.x - 6 + mj + (ln.y - 6 + mk) * ld)] = (int)(mt.circleTex.GetPixel(mj, mk).r * 255);
								}
								mj++;
							}
							ml = default(int);
							mm = default(int);
							// A note past the last beat column also marks the start of the next
							// time row (block lr - 1, one li lower) with circleTexHole, and lr > 0
							// means that row exists. For size 15, mi 26 gives x 2716, above 25.99
							// * 96 + 220 = 2715.04, so a hole is drawn at x 220 of the next row.
							if (ky == 15)
							{
								if (!(ln.x <= (26 - 1 + 0.99f) * lm + le) && lr > 0)
								{
									ln.x = le;
									ln.y = ln.y - li;
									ml = 0;
									while (ml < mt.circleTex.width)
									{
										mm = 0;
										for (; mm < mt.circleTex.height; mm = mm + 1)
										{
											lo[(int)(ln.x - 6 + ml + (ln.y - 6 + mm) * ld)] = (int)(mt.circleTexHole.GetPixel(ml, mm).r * 255);
										}
										ml++;
									}
								}
							}
							else
							{
								// Same rule for wider rows with a 45.999 limit: time 46 maps to x
								// 4636, above 4635.9.
								if (!(ln.x <= (46 - 1 + 0.999f) * lm + le) && lr > 0)
								{
									ln.x = le;
									ln.y = ln.y - li;
									ml = 0;
									while (ml < mt.circleTex.width)
									{
										mm = 0;
										for (; mm < mt.circleTex.height; mm = mm + 1)
										{
											lo[(int)(ln.x - 6 + ml + (ln.y - 6 + mm) * ld)] = (int)(mt.circleTexHole.GetPixel(ml, mm).r * 255);
										}
										ml++;
									}
								}
							}
						}
					}
					mo = default(JPGEncoder);
					mp = default(byte[]);
					// The encoder takes the whole buffer at width ld and height lj with quality
					// 80, and is polled below until isDone.
					mo = new JPGEncoder(lo, ld, lj, 80f);
					// The status text is saved once, so each progress update replaces the
					// percentage suffix instead of stacking another one.
					mq = mt.touchManager.statusText.text;
				}
				// Reached right after setup and again on each resume in state 2.
				if (!mo.isDone)
				{
					mt.touchManager.statusText.text = mq + " - " + mo.percentDone + "%";
					return YieldDefault(2);
				}
				// WriteAllBytes overwrites any file already at la; the PDF handoff then happens on
				// the next resume.
				mp = mo.GetBytes();
				File.WriteAllBytes(la, mp);
				return YieldDefault(3);
			}
		}
	}
}
