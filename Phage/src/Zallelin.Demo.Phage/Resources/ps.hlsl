sampler2D tex : register(s0);
float2 texelSize : register(c0);

static const float weights[5] = { 0.0625, 0.25, 0.375, 0.25, 0.0625 };

float4 blur(float2 uv, float2 offset)
{
	float4 sum = 0;
	for (int i = 0; i < 5; i++)
		sum += weights[i] * tex2D(tex, uv + (i - 2) * offset);
	return sum;
}

float4 hblur(float2 uv : TEXCOORD0) : COLOR0
{
	return blur(uv, float2(texelSize.x, 0));
}

float4 vblur(float2 uv : TEXCOORD0) : COLOR0
{
	return blur(uv, float2(0, texelSize.y));
}
