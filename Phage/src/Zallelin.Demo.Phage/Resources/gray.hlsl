sampler2D tex : register(s0);

float4 ps_main(float2 uv : TEXCOORD0) : COLOR0
{
	float4 color = tex2D(tex, uv);
	float gray = dot(color.rgb, float3(0.299, 0.587, 0.114));
	return float4(gray, gray, gray, color.a);
}
