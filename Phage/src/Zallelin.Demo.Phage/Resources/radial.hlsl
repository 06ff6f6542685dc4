sampler2D tex : register(s0);
float decay : register(c0);
float blurSize : register(c1);
float2 center : register(c2);

float4 radial(float2 uv : TEXCOORD0) : COLOR0
{
	float2 offset = (center - uv) * blurSize / 8;
	float4 sum = 0;
	float weight = 1, total = 0;
	for (int i = 0; i < 8; i++)
	{
		sum += weight * tex2D(tex, uv + i * offset);
		total += weight;
		weight *= decay;
	}
	return sum / total;
}
